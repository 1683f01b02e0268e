using CALNETEC.Common;
using CALNETEC.Windows.Forms.WindowsWindows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAFormsManagerUI
    {
        private PELMETRAWindowsWindowsManagerUI _windows = new PELMETRAWindowsWindowsManagerUI();

        /// <summary>
        /// Gibt das UI für den Windows-Manager der Windows Forms zurück.
        /// </summary>
        /// <returns></returns>
        public PELMETRAWindowsWindowsManagerUI WindowsWindows
        {
            get
            {
                return _windows;
            }
        }


        /// <summary>
        /// Prüft ob eine Form geöffnet ist, welche einen bestimmten Name hat.
        /// Vorsicht: Der Form-Name ist nicht derselbe Begriff wie der Window-Tatle (Titelzeile der Form), welcher auch Leerzeichen haben kann.
        /// </summary>
        /// <param name="yName">Der Name der Form gemäss Definition im Code.</param>
        /// <returns></returns>
        public bool IsFormOpen(string yName)
        {
            // Compares Form.Name, case-sensitively, not the window title; the first match is
            // enough.
            foreach (Form f in Application.OpenForms)
            {
                if (f.Name == yName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft wieviele Form geöffnet sind, welche einen bestimmten Name haben.
        /// Vorsicht: Der Form-Name ist nicht derselbe Begriff wie der Window-Tatle (Titelzeile der Form), welcher auch Leerzeichen haben kann.
        /// </summary>
        /// <param name="yName">Der Name der Form gemäss Definition im Code.</param>
        /// <returns></returns>
        public int CountFormOpen(string yName)
        {
            int counter = 0;
            foreach (Form f in Application.OpenForms)
            {
                if (f.Name == yName)
                {
                    counter++;
                }
            }
            return counter;
        }

        /// <summary>
        /// Prüft ob eine Form geöffnet ist, welche von einem Type <see cref="PELMETRABaseForm"/> ist und die angegebene <see cref="PELMETRAFormID"/> hat.
        /// </summary>
        /// <param name="yPELMETRAFormID">Die FormID (generiert einen Guid During Desing der Form oder programmatisch).</param>
        /// <returns></returns>
        public bool IsFormOpen(System.Guid yPELMETRAFormID)
        {
            foreach (Form f in Application.OpenForms)
            {
                // Only PELMETRABaseForm instances carry an ID; other forms never match.
                if (f is PELMETRABaseForm && (f as PELMETRABaseForm).PELMETRAFormID == yPELMETRAFormID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ermittelt eine geöffnete Form, welche von einem Type <see cref="PELMETRABaseForm"/> ist und die angegebene <see cref="PELMETRAFormID"/> hat.
        /// </summary>
        /// <param name="yPELMETRAFormID">Die FormID (generiert einen Guid During Desing der Form oder programmatisch).</param>
        /// <returns></returns>
        public Form GetOpenForm(System.Guid yPELMETRAFormID)
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f is PELMETRABaseForm && (f as PELMETRABaseForm).PELMETRAFormID == yPELMETRAFormID)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Gibt alle offenen Forms zurück.
        /// </summary>
        /// <returns></returns>
        public Form[] GetOpenForms()
        {
            var retVal = new List<Form>();
            foreach (Form f in Application.OpenForms)
            {
                retVal.Add(f);
            }
            return retVal.ToArray();
        }
        /// <summary>
        /// Gibt alle offenen Forms zurück.
        /// </summary>
        /// <returns></returns>
        public T[] GetOpenFormsTyped<T>()
        {
            // The cast through object is needed because T is unconstrained and cannot be cast
            // directly from Form.
            var retVal = new List<T>();
            foreach (Form f in Application.OpenForms)
            {
                if (f is T)
                    retVal.Add((T)(object)f);
            }
            return retVal.ToArray();
        }



        /// <summary>
        /// Gibt alle offenen Forms zurück.
        /// </summary>
        /// <returns></returns>
        public Form[] GetOpenForms(Form yParentForm, PELMETRAFormTypeFlags yPELMETRAFormTypeFlags, params string[] yFormsToExclude)
        {
            // An empty array of excluded type names keeps the overload chain free of null.
            return GetOpenForms(yParentForm, yPELMETRAFormTypeFlags, yFormsToExclude, new string[0]);
        }

        /// <summary>
        /// Gibt alle offenen Forms zurück.
        /// </summary>
        /// <returns></returns>
        public Form[] GetOpenForms(Form yParentForm, PELMETRAFormTypeFlags yPELMETRAFormTypeFlags, string[] yFormsToExclude, string[] yFormTypesToExclude)
        {
            // Forms are excluded by Name or by short type name without namespace. The checks are
            // ordered and the first matching branch decides: a form that fits an early branch but
            // whose flag is not set is dropped, and later flags never add it. Forms without a
            // handle or being disposed are always skipped.
            var formsToExclude = new List<string>(yFormsToExclude);
            var formTypesToExclude = new List<string>(yFormTypesToExclude);
            var retVal = new List<Form>();
            foreach (Form f in Application.OpenForms)
            {
                if (f == null || f.IsHandleCreated == false || f.Disposing || f.IsDisposed || formsToExclude.Contains(f.Name) || formTypesToExclude.Contains(f.GetType().Name))
                    continue;
                else if (f == yParentForm)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.MEParentForm))
                        retVal.Add(f);
                }
                else if (f.IsMdiChild)
                {
                    // E2KMDIChildForm is tested first so it is returned only under its own flag,
                    // not under MDIChildForms.
                    if (f is CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm)
                    {
                        if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.E2KMDIChildForm))
                            retVal.Add(f);
                    }
                    else if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.MDIChildForms))
                        retVal.Add(f);
                }
                else if (f.IsMdiContainer)
                {
                    if (f is CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm)
                    {
                        if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.E2KMDIChildForm))
                            retVal.Add(f);
                    }
                    else if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.MDIContainerForms))
                        retVal.Add(f);
                }
                else if (f == E2KGUIManager.MainForm)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.E2KGUIMainForm))
                        retVal.Add(f);
                }
                else if (f is PELMETRABottomNavigationHoverForm)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRABottomNavigationHoverForm))
                        retVal.Add(f);
                }
                else if (f is CALNETEC.Windows.Forms.ProgressBars.PELMETRAFormBusyForm)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRAFormBusyForm))
                        retVal.Add(f);
                }
                else if (f is CALNETEC.Windows.Forms.EditForms.PELMETRAFormEditBase
                    || f is IE2KFormEditBase)
                {
                    // PELMETRAFormEditBase and IE2KFormEditBase share one flag.
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRAFormEditBase))
                        retVal.Add(f);
                }
                else if (f is CALNETEC.Windows.Forms.Wizards.PELMETRAFormWizardBase)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRAFormWizardBase))
                        retVal.Add(f);
                }
                else if (f is FormDialogBase)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.FormDialogBase))
                        retVal.Add(f);
                }
                else if (f is PELMETRABaseForm)
                {
                    // Tested after the more specific types so subclasses go to their own flags
                    // first.
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRABaseForm))
                        retVal.Add(f);
                }
                else if (f is CALNETEC.Common.PELMETRAFormBase)
                {
                    if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.PELMETRAFormBase))
                        retVal.Add(f);
                }
                else if (yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.Form))
                {
                    retVal.Add(f);
                }
                else if (f.ShowInTaskbar && yPELMETRAFormTypeFlags.HasFlag(PELMETRAFormTypeFlags.ShowInTaskBar))
                {
                    retVal.Add(f);
                }
            }
            return retVal.ToArray();
        }







        /// <summary>
        /// The active form, or its active MDI child when the active form is an MDI container with
        /// one; null when the application has no active form.
        /// </summary>
        public static Form ActiveForm
        {
            get
            {
                if (Form.ActiveForm == null)
                    return null;

                if (Form.ActiveForm.IsMdiContainer && Form.ActiveForm.ActiveMdiChild != null)
                    return Form.ActiveForm.ActiveMdiChild;

                return Form.ActiveForm;
            }
        }




    }
}
