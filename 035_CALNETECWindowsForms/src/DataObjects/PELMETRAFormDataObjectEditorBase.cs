/*
 * Base form for data-object editors that reports its lifecycle (Open, Closing, Closed) to
 * listeners and makes sure it is registered with PELMETRADataObjectMonitor.Objects. OnShown,
 * OnFormClosing and OnFormClosed each call OnPELMETRADataObjectEditorStateChanged. That method
 * asks the subclass for its data object ID, registers the form as that object's editor if none is
 * registered yet, and then raises DataObjectEditorStateChanged. Subclasses must override
 * OnPELMETRAGetResponsibleDataObjectID, because the base version throws as soon as the form is
 * shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataObjects
{
  public class PELMETRAFormDataObjectEditorBase : PELMETRAFormWithManagedState, IE2KDataObjectEditor
  {
    private System.ComponentModel.IContainer components;

    #region Events
    /// <summary>
    /// Handlers are kept in the form's Events list under a private key object instead of in a
    /// delegate field.
    /// </summary>
    public event PELMETRADataObjectEditorStateEventHandler DataObjectEditorStateChanged
    {
      add { this.Events.AddHandler(_eventKeyDataObjectEditorStateChanged, value); }
      remove { this.Events.RemoveHandler(_eventKeyDataObjectEditorStateChanged, value); }
    }
    /// <summary>
    /// Lets subclasses skip building event arguments when nobody is listening.
    /// </summary>
    protected bool IsHookedDataObjectEditorStateChanged()
    {  // Optimierungszugriff
      return this.Events[_eventKeyDataObjectEditorStateChanged] != null;
    }

    private void RaiseDataObjectEditorStateChanged(object ySender, PELMETRADataObjectEditorStateEventArgs yArgs)
    {
      var dDataObjectEditorStateChanged = this.Events[_eventKeyDataObjectEditorStateChanged] as PELMETRADataObjectEditorStateEventHandler;
      if (dDataObjectEditorStateChanged != null)
        dDataObjectEditorStateChanged(ySender, yArgs);
    }

    #endregion

    #region Overridables
    /// <summary>
    /// Called on every state change, starting at OnShown. The default throws
    /// NotImplementedException, so a form that does not override it fails when it is shown.
    /// </summary>
    protected virtual Guid OnPELMETRAGetResponsibleDataObjectID()
    {
      throw new NotImplementedException("OnPELMETRAGetResponsibleDataObjectID wurde nicht überladen!");
    }
    #endregion
    /// <summary>
    /// Serves only as an identity key for the Events list.
    /// </summary>
    private object _eventKeyDataObjectEditorStateChanged = new();

    public PELMETRAFormDataObjectEditorBase()
    {
      //
      // Erforderlich für die Windows Form-Designerunterstützung
      //
      InitializeComponent();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      this.OnPELMETRADataObjectEditorStateChanged(PELMETRADataObjectEditorState.Open);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      // Closing is reported only when neither the base form nor any FormClosing handler has
      // cancelled the close.
      if (e.Cancel == false)
        this.OnPELMETRADataObjectEditorStateChanged(PELMETRADataObjectEditorState.Closing);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      this.OnPELMETRADataObjectEditorStateChanged(PELMETRADataObjectEditorState.Closed);
    }

    protected virtual void OnPELMETRADataObjectEditorStateChanged(PELMETRADataObjectEditorState yState)
    {
      Guid dDataObjectID = this.OnPELMETRAGetResponsibleDataObjectID();
      // Registration happens on the first state change; later calls find the editor already
      // registered and skip this step.
      if (PELMETRADataObjectMonitor.Objects.IsEditorRegistered(dDataObjectID) == false)
        PELMETRADataObjectMonitor.Objects.RegisterDataObjectEditor(dDataObjectID, this);
      PELMETRADataObjectEditorStateEventArgs eArgs = new(dDataObjectID, yState);

      RaiseDataObjectEditorStateChanged(this, eArgs);
    }

    /// <summary>
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing == true)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();

      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);

      this.Name = "PELMETRAFormDataObjectBase";
      this.Text = "PELMETRAFormDataObjectBase";

      this.ResumeLayout(false);
    }
    #endregion

  }

}
