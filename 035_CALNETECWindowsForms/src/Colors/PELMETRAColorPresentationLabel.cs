/*
 * Shows one color as a label: the background becomes the color, the text names it and gives its
 * ARGB form, and a tooltip adds more formats. The color changes through SetPresentationColor,
 * which is called directly, by a clipboard paste from the context menu, or by the eyedropper. A
 * double-click or the PICK menu item starts a 100 ms timer that blinks the background red. While
 * Control is held and the cursor is outside Bounds, the timer samples the color under the cursor,
 * stops itself and applies that color. Starting, stopping and color changes are reported through
 * events kept in the control's Events list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Colors;
public class PELMETRAColorPresentationLabel : PELMETRALabel
{
    #region events
    /// <summary>
    /// Raised at the end of StartPickColorTimer, after the timer runs and the label has repainted.
    /// Handlers are kept in the Events list under a private key object, not in a delegate field.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAKnownColorSelectionControl")]
    public event EventHandler PickColorTimerStarted
    {
        add { Events.AddHandler(_eventKeyPickColorTimerStarted, value); }
        remove { Events.RemoveHandler(_eventKeyPickColorTimerStarted, value); }
    }

    protected bool IsHookedPickColorTimerStarted()
    {
        return Events[_eventKeyPickColorTimerStarted] != null;
    }

    /// <summary>
    /// Looks up the handler stored under the key. When none is registered, the type pattern fails
    /// and nothing runs; the other two raise methods work the same way.
    /// </summary>
    private void RaisePickColorTimerStarted(object ySender, EventArgs yArgs)
    {
        if (Events[_eventKeyPickColorTimerStarted] is EventHandler handler)
        {
            handler(ySender, yArgs);
        }
    }

    /// <summary>
    /// Raised at the end of StopPickColorTimer, including when a Control-held pick stops the timer
    /// from inside its Tick handler.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAKnownColorSelectionControl")]
    public event EventHandler PickColorTimerStopped
    {
        add { Events.AddHandler(_eventKeyPickColorTimerStopped, value); }
        remove { Events.RemoveHandler(_eventKeyPickColorTimerStopped, value); }
    }

    protected bool IsHookedPickColorTimerStopped()
    {
        return Events[_eventKeyPickColorTimerStopped] != null;
    }

    private void RaisePickColorTimerStopped(object ySender, EventArgs yArgs)
    {
        if (Events[_eventKeyPickColorTimerStopped] is EventHandler handler)
        {
            handler(ySender, yArgs);
        }
    }

    /// <summary>
    /// Raised by SetPresentationColor only when its caller asks for it. The eyedropper always asks;
    /// the PASTE item asks only when the pasted color differs from the current one.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAKnownColorSelectionControl")]
    public event PELMETRAColorSelectedEventHandler PresentationColorChanged
    {
        add { Events.AddHandler(_eventKeyPresentationColorChanged, value); }
        remove { Events.RemoveHandler(_eventKeyPresentationColorChanged, value); }
    }

    protected bool IsHookedPresentationColorChanged()
    {
        return Events[_eventKeyPresentationColorChanged] != null;
    }

    private void RaisePresentationColorChanged(object ySender, PELMETRAColorSelectedEventArgs yArgs)
    {
        if (Events[_eventKeyPresentationColorChanged] is PELMETRAColorSelectedEventHandler handler)
        {
            handler(ySender, yArgs);
        }
    }


    #endregion

    #region public members
    /// <summary>
    /// True from StartPickColorTimer until StopPickColorTimer. The context menu reads it to disable
    /// PICK while picking.
    /// </summary>
    public bool PickColorTimerActive
    {
        get { return _timerActive; }
    }
    #endregion

    /// <summary>
    /// Each key is a distinct object instance, so each event gets its own slot in the Events list.
    /// </summary>
    private object _eventKeyPresentationColorChanged = new object();
    private object _eventKeyPickColorTimerStopped = new object();
    private object _eventKeyPickColorTimerStarted = new object();

    /// <summary>
    /// The color last passed to SetPresentationColor. PASTE compares against it to decide whether
    /// to raise PresentationColorChanged.
    /// </summary>
    private Color _presentationColor = Color.Empty;

    private PELMETRAContextMenuStrip ctx;
    private Color _lastcolor = Color.Empty;
    /// <summary>
    /// Color captured by the last Control-held sample, and a tick applies only a color that differs
    /// from it. After the timer is restarted, hovering the same color again does nothing until the
    /// cursor reaches a different color.
    /// </summary>
    private Color _lastclipcolor = Color.Empty;

    #region timer
    /// <summary>
    /// Holds the real background while the blink shows red. Color.Empty means the real color is
    /// showing, which is how Tick and StopPickColorTimer know whether to restore it.
    /// </summary>
    private Color _currentBG = Color.Empty;
    private Timer timerPickColor;
    /// <summary>
    /// Nominal milliseconds accumulated since the last blink toggle.
    /// </summary>
    private int _timerCounter;
    private bool _timerActive;



    /// <summary>
    /// The timer is created and hooked only once. Every call stops and resets it, so a repeated
    /// start restarts the blink phase from zero.
    /// </summary>
    public void StartPickColorTimer()
    {
        if (timerPickColor == null)
        {
            timerPickColor = new Timer();
            timerPickColor.Tick += timerPickColor_Tick;
        }
        timerPickColor.Stop();
        _timerCounter = 0;
        // With 100 ms ticks and the 200 threshold in Tick, the counter goes 100, then 200, so the
        // background toggles on every second tick.
        timerPickColor.Interval = 100;
        timerPickColor.Start();
        _timerActive = true;
        // Repaints immediately, before PickColorTimerStarted handlers run.
        Refresh();
        RaisePickColorTimerStarted(this, EventArgs.Empty);

    }

    /// <summary>
    /// Needs StartPickColorTimer to have run at least once, because the timer is created there. If
    /// the blink left the background red, the saved color is put back.
    /// </summary>
    public void StopPickColorTimer()
    {
        _timerActive = false;
        timerPickColor.Stop();
        if (_currentBG != Color.Empty)
        {
            BackColor = _currentBG;
            _currentBG = Color.Empty;
        }
        Refresh();
        RaisePickColorTimerStopped(this, EventArgs.Empty);
    }


    private void timerPickColor_Tick(object sender, EventArgs e)
    {
        try
        {
            _timerCounter += timerPickColor.Interval;
            if (_timerCounter >= 200)
            {
                // The first pass saves the background and shows red; the next pass restores it and
                // clears the saved value.
                if (_currentBG == Color.Empty)
                {
                    _currentBG = BackColor;
                    BackColor = Color.Red;
                }
                else
                {
                    BackColor = _currentBG;
                    _currentBG = Color.Empty;
                }
                _timerCounter = 0;
            }
            // Sampling is skipped while the cursor position lies within Bounds, so only the blink
            // runs then.
            if (!Bounds.Contains(Control.MousePosition))
            {
                Cursor.Current = Cursors.Cross;
                // Samples through PELMETRAControlHelpers.GetColorAt on every tick outside Bounds,
                // whether or not Control is held.
                Color color = PELMETRAControlHelpers.GetColorAt(Control.MousePosition);
                if (ModifierKeys.HasFlag(Keys.Control))
                {
                    if (_lastclipcolor != color)
                    {
                        // The timer must stop first so that its restore of the saved background
                        // happens before SetPresentationColor sets BackColor. In the reverse
                        // order, the restore would put the old color back over the picked one.
                        StopPickColorTimer();
                        SetPresentationColor(color, true);
                    }
                    _lastclipcolor = color;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures in sampling or in event handlers are logged and not rethrown out of the
            // timer callback.
            DebugLogE.WriteLine(new ExceptionInfo(ex));
        }
    }
    #endregion

    #region Конструктор/Деструктор
    public PELMETRAColorPresentationLabel()
    {
        // The menu is built only when CALNETECRunMode.Active is true. Otherwise the label has no
        // context menu, and picking starts only by double-click.
        if (CALNETECRunMode.Active)
        {
            ctx = new PELMETRAContextMenuStrip();
            ctx.PELMETRAAddItem("PICK", "Auswählen", Shortcut.None, PELMETRAImageNames.COMMON.CrossHair, PELMETRASeparator.No, "");
            ctx.PELMETRAAddItem("COPY", "Kopieren", Shortcut.None, PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.Yes, "");
            ctx.PELMETRAAddItem("PASTE", "Einfügen", Shortcut.None, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
            // The handler below tells items apart by their names PICK, COPY and PASTE.
            ctx.PELMETRAHandleMenuOperation += ctx_PELMETRAHandleMenuOperation;
            ContextMenuStrip = ctx;
        }
    }

    /// <summary>
    /// Unhooks Tick before disposing the timer, disposes the menu, and nulls both fields.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (timerPickColor != null)
        {
            timerPickColor.Tick -= timerPickColor_Tick;
            timerPickColor.Dispose();
        }
        timerPickColor = null;
        if (ctx != null)
        {
            ctx.Dispose();
        }
        ctx = null;
        base.Dispose(disposing);
    }

    #endregion


    /// <summary>
    /// Handles two menu phases: a click runs the chosen command, and BeforePopup sets which items
    /// are enabled just before the menu shows.
    /// </summary>
    private void ctx_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
    {
        switch (e.OperationTyp)
        {
            case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                string name = e.ClickedMenuItem.Name;
                switch (name)
                {
                    case "PICK": //пипетка
                        StartPickColorTimer();
                        break;
                    case "COPY":
                        // Copies BackColor, not the presentation color. For an empty or
                        // transparent color BackColor is White, so White is copied; during a blink
                        // it can be Red.
                        PELMETRAColorHelpers.ClipboardSetColor(BackColor);
                        break;
                    case "PASTE":
                        if (PELMETRAColorHelpers.ClipboardContainsColor())
                        {
                            Color c = PELMETRAColorHelpers.ClipboardGetColor();
                            // Pasting the color already shown refreshes the display but raises no
                            // event.
                            bool fireEvent = c != _presentationColor;
                            SetPresentationColor(c, fireEvent);
                        }
                        break;
                }
                break;
            case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                // PICK is disabled while the timer runs. PASTE is enabled only when the clipboard
                // holds a color.
                e.ContextMenu["PICK"].Enabled = !PickColorTimerActive;
                e.ContextMenu["PASTE"].Enabled = PELMETRAColorHelpers.ClipboardContainsColor();
                break;
        }
    }

    /// <summary>
    /// The event is raised before the new color is stored or shown, so handlers still see the
    /// previous text, colors and presentation color.
    /// </summary>
    public void SetPresentationColor(Color yColor, bool yFireEvent = false)
    {
        if (yFireEvent)
        {
            RaisePresentationColorChanged(this, new PELMETRAColorSelectedEventArgs(yColor));
        }
        _presentationColor = yColor;
        // The first text line is "Empty", the color name for named colors, or blank for an
        // ARGB-only color. The second line is the ARGB format.
        string text = "";
        if (yColor.IsEmpty)
        {
            text = "Empty";
        }
        else if (yColor.IsNamedColor)
        {
            text = yColor.Name;
        }
        Text = text + "\r\n" + PELMETRAColorHelpers.FmtARGBx(yColor);
        E2KJITToolTipSetHeaderAndText("FmtName_ARGB_HSB", PELMETRAColorHelpers.FmtName_ARGB_HSB(yColor));
        BackColor = yColor;
        ForeColor = Color.Black;
        // Empty and Transparent are both shown as black text on white.
        if (yColor.IsEmpty)
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
        }
        else if (yColor == Color.Transparent)
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
        }
        else if (BackColor.GetBrightness() * 100f <= 45f)
        {
            ForeColor = Color.White;
        }
    }

    /// <summary>
    /// A double-click starts picking even when no context menu was built.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        StartPickColorTimer();
    }


}
