/*
 * Builds the toolbar items for a rich text box from operation-name strings, runs the operations
 * those items trigger, and refreshes the items' visible and selected state from the box. The same
 * name strings tie the parts together: CreateLabel and CreateOtherItem give each item its
 * operation name, HandleItemOperation switches on e.ItemName to change the box, and
 * HandleItemGUIAttributes switches on that name to sync the item with the box. Font-style and
 * alignment labels get an enum value in their Tag when created, and both handlers read that value
 * back to know which flag to test or apply. The static HandleOperationOccurred event is the only
 * shared state, and it lets outside code see each operation before the built-in handling runs.
 */
namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Controls;
    using CALNETEC.Windows.Forms.DropDowns;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.Labels;
    using CALNETEC.Windows.Forms.Menus;
    using CALNETEC.Windows.Forms.ToolWindows;

    #endregion Using Directives

    /// <summary>
    /// Erstellt die GUI-Elemente der RTF-Box und behandelt deren Operationen
    /// </summary>
    public static class E2KRTFBoxGUIItemsFactory
    {
        #region Public Events

        /// <summary>
        /// weitere Operationenbehandlungen
        /// </summary>
        public static event E2KRTFBoxOperationItemEventHandler HandleOperationOccurred;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// weitere Servies
        /// </summary>
        /// <param name="yRTFBox">QuellRTFBox</param>
        /// <param name="yAttribute">zu aktualisierendes Attribut</param>
        /// <param name="e">Ereignisparameter</param>
        public static void HandleItemGUIAttributes(
            PELMETRARichTextBoxExtended yRTFBox,
            E2KRTFBoxGUIItemAttribute yAttribute,
            E2KRTFBoxOperationItemEventArgs e)
        {
            // Updates one attribute of one GUI item from the box's current state. Only the font
            // name and size dropdowns, the seven font-style labels, format transfer, the four
            // alignments and bullet style change anything. Every other name, including names not
            // listed, falls through unchanged. The Enabled attribute is never changed by any case.
            string lItemName = e.ItemName;
            switch (lItemName)
            {
                case "VIEW_WORDWRAP":
                    break;
                case "VIEW_SHOW_SPECIALCHARS":
                    break;
                case "VIEW_SHOW_NONEDITREGION":
                    break;
                case "TEXT_PROPER":
                    break;
                case "TEXT_TOLOWER":
                    break;
                case "TEXT_TOUPPER":
                    break;
                case "TEXT_TRIMALL":
                    break;
                case "FONT_NAME_ASSIGN":
                    // The item carried by the event args is used as the font-name dropdown, so
                    // this case expects the control that CreateOtherItem builds for
                    // FONT_NAME_ASSIGN.
                    E2KRTFBoxFontNameDropDown lNameDropDown = e.ItemAs<E2KRTFBoxFontNameDropDown>();
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            // Both font dropdowns show or hide on the same FontSelectionRTF flag
                            // of the box's LabelStripItems capabilities, so one flag controls the
                            // pair.
                            lNameDropDown.Visible = yRTFBox.PELMETRACapabilities.LabelStripItems.HasFlag(E2KRTFBoxLabelStripItems.FontSelectionRTF);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            // When SelectionFont is null, the dropdown text is cleared to an empty
                            // string instead of keeping the previous font name.
                            lNameDropDown.Text = yRTFBox.SelectionFont?.Name ?? "";
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        default:
                            break;
                    }

                    break;
                case "FONT_SIZE_ASSIGN":
                    // This case mirrors the font-name case, but it casts the item to the font-size
                    // dropdown built by CreateOtherItem for FONT_SIZE_ASSIGN.
                    E2KRTFBoxFontSizeDropDown lSizeDropDown = e.ItemAs<E2KRTFBoxFontSizeDropDown>();
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            lSizeDropDown.Visible = yRTFBox.PELMETRACapabilities.LabelStripItems.HasFlag(E2KRTFBoxLabelStripItems.FontSelectionRTF);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            // The size is formatted with the current culture. A 12-point font
                            // shows "12", and 10.5 points shows "10,5" under a German culture. A
                            // null SelectionFont gives an empty string.
                            lSizeDropDown.Text = yRTFBox.SelectionFont == null ? "" : yRTFBox.SelectionFont.Size.ToString();
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        default:
                            break;
                    }

                    break;
                case "FONT_SIZE_INCREASE":
                    break;
                case "FONT_SIZE_DECREASE":
                    break;
                case "FONT_STYLE_BOLD":
                case "FONT_STYLE_ITALIC":
                case "FONT_STYLE_UNDERLINE":
                case "FONT_STYLE_STRIKEOUT":
                case "FONT_STYLE_SUBSCRIPT":
                case "FONT_STYLE_SUPERSCRIPT":
                case "FONT_STYLE_PROTECTED":
                    // Reads back the font-style flag that CreateLabel put into the label's Tag,
                    // for example Bold for FONT_STYLE_BOLD. All seven names share this one branch
                    // and differ only in that flag.
                    PELMETRARichTextBoxFontStyles lFontStyle = e.GetTagAs<PELMETRARichTextBoxFontStyles>();
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            // The label is visible only if the box's capabilities include this
                            // style. For example, if FontStyles holds Bold and Italic, the
                            // Underline label is hidden.
                            e.Label.Visible = yRTFBox.PELMETRACapabilities.FontStyles.HasFlag(lFontStyle);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            // Selected mirrors the selection. With Bold and Italic text selected,
                            // the Bold and Italic labels become selected and Underline does not.
                            // HandleItemOperation later reads this Selected state to choose
                            // between adding and removing the style.
                            e.Label.Selected = yRTFBox.SelectionFontStyle.HasFlag(lFontStyle);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        default:
                            break;
                    }

                    break;
                case "FONT_STYLE_RESET":
                    break;
                case "FONT_TRANSFER_FORMAT":
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            // Format transfer is shown only when the TransferFormat extended style
                            // is enabled for this box.
                            e.Label.Visible = yRTFBox.PELMETRACapabilities.ExtendedStyles.HasFlag(PELMETRARichTextBoxExtendedStyles.TransferFormat);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            // The label stays selected while the box's transfer-format holder is
                            // active. That holder is started by the FONT_TRANSFER_FORMAT branch of
                            // HandleItemOperation.
                            e.Label.Selected = yRTFBox.TransferFormatHolder.Active;
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        default:
                            break;
                    }

                    break;
                case "COLORS_FORECOLOR":
                    break;
                case "COLORS_BACKCOLOR":
                    break;
                case "COLORS_SHADINGCOLOR":
                    break;
                case "PARAGRAPH_ALIGN_LEFT":
                case "PARAGRAPH_ALIGN_CENTER":
                case "PARAGRAPH_ALIGN_RIGHT":
                case "PARAGRAPH_ALIGN_JUSTIFY":
                    // Reads the alignment value that CreateLabel stored in the Tag of each
                    // PARAGRAPH_ALIGN_* label.
                    PELMETRARichTextBoxAlignmentStyles lAlign = e.GetTagAs<PELMETRARichTextBoxAlignmentStyles>();
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            // An alignment label is visible only when the box's capabilities
                            // include that alignment.
                            e.Label.Visible = yRTFBox.PELMETRACapabilities.AlignmentStyles.HasFlag(lAlign);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            // Selected is a flag test on the selection's alignment, so the label
                            // matching the current paragraph alignment is highlighted.
                            e.Label.Selected = yRTFBox.SelectionAlignmentStyle.HasFlag(lAlign);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        default:
                            break;
                    }

                    break;
                case "PARAGRAPH_BULLET_STYLE":
                    switch (yAttribute)
                    {
                        case E2KRTFBoxGUIItemAttribute.Visible:
                            // For bullets only visibility is synced, based on the Bullets extended
                            // style. Selected and Enabled are left as they are.
                            e.Label.Visible = yRTFBox.PELMETRACapabilities.ExtendedStyles.HasFlag(PELMETRARichTextBoxExtendedStyles.Bullets);
                            break;
                        case E2KRTFBoxGUIItemAttribute.Enabled:
                            break;
                        case E2KRTFBoxGUIItemAttribute.Selected:
                            break;
                        default:
                            break;
                    }

                    break;
                case "PARAGRAPH_INDENT":
                    break;
                case "PARAGRAPH_INDENT_INCREASE":
                    break;
                case "PARAGRAPH_INDENT_DECREASE ":
                    break;
                case "PARAGRAPH_HANGING_INDENT":
                    break;
                case "PARAGRAPH_HANGING_INCREASE":
                    break;
                case "PARAGRAPH_HANGING_DECREASE ":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// weitere Servies
        /// </summary>
        /// <param name="yRTFBox">QuellRTFBox</param>
        /// <param name="e">Ereignisparameter</param>
        public static void HandleItemOperation(PELMETRARichTextBoxExtended yRTFBox, E2KRTFBoxOperationItemEventArgs e)
        {
            // An item already marked Handled is skipped completely. Neither the
            // HandleOperationOccurred event nor the built-in handling runs for it.
            if (e.Handled)
            {
                // bereits bearbeitet
                return;
            }

            // Subscribers are called before the switch, with the box as sender. The switch below
            // runs whether or not a subscriber set e.Handled, so a subscriber cannot stop the
            // built-in handling this way.
            if (HandleOperationOccurred != null)
            {
                // Basis-Events aufrufen
                HandleOperationOccurred(yRTFBox, e);
            }

            // Each branch that changes the box sets e.Handled to true. Branches whose
            // preconditions fail, empty cases and unknown names leave it false, so the caller can
            // tell that nothing was done.
            string lItemName = e.ItemName;
            switch (lItemName)
            {
                case "VIEW_WORDWRAP":
                    // Word wrap is toggled only in plain-text mode.
                    if (yRTFBox.IsFormatPlainText)
                    {
                        // Flips WordWrap on the box seen as a RichTextBox. Each call inverts the
                        // current value, so two calls restore it.
                        yRTFBox.DoWith<System.Windows.Forms.RichTextBox>(baseRTF => { baseRTF.WordWrap = !baseRTF.WordWrap; });

                        // Reports the change with reason WordWrap, so listeners on the meta-change
                        // notification learn that the view setting changed.
                        yRTFBox.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.WordWrap));
                        e.Handled = true;
                    }
                    else
                    {
                        // In RTF mode the request is only logged, and e.Handled stays false.
                        DebugLogE.WriteLine("WORDWRAP ist nur im PlainTextModus erlaubt");
                    }

                    break;
                case "VIEW_SHOW_SPECIALCHARS":
                    // Special characters toggle in either format mode, with no plain-text check,
                    // and the change is reported with reason SpecialChars.
                    yRTFBox.ShowSpecialChars = !yRTFBox.ShowSpecialChars;
                    yRTFBox.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.SpecialChars));
                    e.Handled = true;

                    break;
                case "VIEW_SHOW_NONEDITREGION":
                    break;
                case "TEXT_PROPER":
                case "TEXT_TOLOWER":
                case "TEXT_TOUPPER":
                case "TEXT_TRIMALL":
                    {
                        // All four text operations share one call. The item name itself is passed
                        // as the argument, so PELMETRAApplySelectionChange must tell proper case,
                        // lower case, upper case and trim apart by that string.
                        yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ChangeText, e.ItemName);
                        e.Handled = true;
                        break;
                    }

                // The font name and size dropdowns have empty cases here, so choosing a value in
                // them is not applied by this method.
                case "FONT_NAME_ASSIGN":
                    break;
                case "FONT_SIZE_ASSIGN":
                    break;
                case "FONT_SIZE_INCREASE":
                    {
                        // Size steps act only on a real selection. With just a caret
                        // (SelectionLength 0) nothing changes and e.Handled stays false.
                        if (yRTFBox.SelectionLength > 0)
                        {
                            // PELMETRAFontInfo.Empty is passed because the IncrementSize flag
                            // alone says what to do. The decrease branch below does the same with
                            // DecrementSize.
                            yRTFBox.PELMETRAApplySelectionChange(
                                E2KRTFBoxChangeSelectionFlags.IncrementSize,
                                PELMETRAFontInfo.Empty);
                            e.Handled = true;
                        }

                        break;
                    }

                case "FONT_SIZE_DECREASE":
                    {
                        if (yRTFBox.SelectionLength > 0)
                        {
                            yRTFBox.PELMETRAApplySelectionChange(
                                E2KRTFBoxChangeSelectionFlags.DecrementSize,
                                PELMETRAFontInfo.Empty);
                            e.Handled = true;
                        }

                        break;
                    }

                case "FONT_STYLE_BOLD":
                case "FONT_STYLE_ITALIC":
                case "FONT_STYLE_UNDERLINE":
                case "FONT_STYLE_STRIKEOUT":
                case "FONT_STYLE_SUBSCRIPT":
                case "FONT_STYLE_SUPERSCRIPT":
                case "FONT_STYLE_PROTECTED":
                    // Acts only when the Tag holds a font-style flag and a label is present. The
                    // Tag is set by CreateLabel through its customizing lambda.
                    if (e.Tag is PELMETRARichTextBoxFontStyles lFontStyle && e.Label != null)
                    {
                        // The label's Selected state, synced by HandleItemGUIAttributes, decides
                        // the direction. A selected Bold label means the selection is already
                        // bold, so the style is removed; otherwise it is added.
                        var lOperation = e.Label.Selected == true ? "REMOVE" : "ADD";
                        // Styles are applied only in RTF mode with a non-empty selection. In
                        // plain-text mode or with only a caret, e.Handled stays false.
                        if (yRTFBox.IsFormatRTFText && yRTFBox.SelectionLength > 0)
                        {
                            if (lOperation == "ADD")
                            {
                                yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.AddFontStyle, lFontStyle);
                            }
                            else if (lOperation == "REMOVE")
                            {
                                yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.RemoveFontStyle, lFontStyle);
                            }
                            else
                            {
                                yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle, lFontStyle);
                            }

                            e.Handled = true;
                        }
                    }

                    break;
                case "FONT_STYLE_RESET":
                    // Reset sets the selection's font style to None. Unlike the style toggles, it
                    // runs without checking the format mode or the selection length.
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetFontStyle, PELMETRARichTextBoxFontStyles.None);
                    e.Handled = true;
                    break;
                case "FONT_TRANSFER_FORMAT":
                    // Starts a format transfer on the holder. After that, HandleItemGUIAttributes
                    // reports the transfer label as selected for as long as the holder is active.
                    // The change is reported with reason TransferFormatChange.
                    yRTFBox.TransferFormatHolder.SetupTransfer();
                    yRTFBox.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TransferFormatChange));
                    e.Handled = true;
                    break;
                case "COLORS_FORECOLOR":
                    // Acts only when the Tag holds a Color. Otherwise e.Handled stays false.
                    if (e.Tag is Color lForceColor)
                    {
                        // The call takes a fore color and a back color in two slots. Here the fore
                        // color is given and the back-color slot is null; the back-color branch
                        // below fills the slots the other way round.
                        yRTFBox.PELMETRAApplySelectionChange(
                            E2KRTFBoxChangeSelectionFlags.SetForeColor,
                            lForceColor,
                            null);
                        e.Handled = true;
                    }

                    break;
                case "COLORS_BACKCOLOR":
                    if (e.Tag is Color lBackColor)
                    {
                        yRTFBox.PELMETRAApplySelectionChange(
                            E2KRTFBoxChangeSelectionFlags.SetBackColor,
                            null,
                            lBackColor);
                        e.Handled = true;
                    }

                    break;
                case "COLORS_SHADINGCOLOR":
                    // Shading color has empty cases in both handlers, so it changes nothing.
                    break;
                case "PARAGRAPH_ALIGN_LEFT":
                case "PARAGRAPH_ALIGN_CENTER":
                case "PARAGRAPH_ALIGN_RIGHT":
                case "PARAGRAPH_ALIGN_JUSTIFY":
                    // Alignment needs an alignment value in the Tag and RTF mode. In plain-text
                    // mode e.Handled stays false.
                    if (e.Tag is PELMETRARichTextBoxAlignmentStyles lStyle && yRTFBox.IsFormatRTFText)
                    {
                        yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetTextAlignment, lStyle);
                        e.Handled = true;
                    }

                    break;
                case "PARAGRAPH_BULLET_STYLE":
                    if (e.Tag is PELMETRARichTextBoxBulletInfo lBulletInfo)
                    {
                        // Bullet info is assigned directly rather than through
                        // PELMETRAApplySelectionChange, so the selection change is announced by
                        // hand afterwards.
                        yRTFBox.SelectionBulletInfo = lBulletInfo;
                        yRTFBox.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TextSelectionChange));
                        e.Handled = true;
                    }

                    break;
                case "PARAGRAPH_INDENT":
                    // Setting the indent always passes 0.
                    int lParagraphIndent = 0;
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetIndent, lParagraphIndent);
                    e.Handled = true;
                    break;
                case "PARAGRAPH_INDENT_INCREASE":
                    // Increase passes +1 and decrease passes -1 together with the matching flag.
                    // How the flag and the sign combine is decided inside
                    // PELMETRAApplySelectionChange.
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.IncrementIndent, 1);
                    e.Handled = true;
                    break;
                // This case label ends with a space, just like the matching case in
                // HandleItemGUIAttributes and in CreateLabel. The item name must carry that space
                // to reach this branch, so all three places have to change together.
                case "PARAGRAPH_INDENT_DECREASE ":
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.DecrementIndent, -1);
                    e.Handled = true;
                    break;
                case "PARAGRAPH_HANGING_INDENT":
                    // The hanging-indent reset passes 0 with the SetIndent flag, the same call as
                    // PARAGRAPH_INDENT.
                    int lParagraphHangingIndent = 0;
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetIndent, lParagraphHangingIndent);
                    e.Handled = true;
                    break;
                case "PARAGRAPH_HANGING_INCREASE":
                    // Hanging indent uses its own increment and decrement flags, with +1 and -1 as
                    // for the normal indent. The decrease case label also ends with a space.
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.IncrementHangingIndent, 1);
                    e.Handled = true;
                    break;
                case "PARAGRAPH_HANGING_DECREASE ":
                    yRTFBox.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.DecrementHangingIndent, -1);
                    e.Handled = true;
                    break;
                case "DIAGNOSTIC_RTF_PROPERTIES":
                    // Opens a property tool window for the box, owned by the form that contains
                    // it. A new E2KRTFBoxMonitoredProperties wrapper is built on every call, so
                    // each window observes the box through its own wrapper.
                    PELMETRAFormPropertyToolWindow.Show(
                        yRTFBox.FindForm(),
                        new E2KRTFBoxMonitoredProperties(yRTFBox),
                        "RTF-TextBox-Properties",
                        PELMETRAImageNames.GLASSES.Glasses,
                        true);

                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Baut dynamisch ein neues Labelstrip auf
        /// </summary>
        /// <param name="yOperationName">Operationname</param>
        /// <param name="yAlign">Ausrichtung</param>
        /// <returns>erstelltes Label, oder null</returns>
        public static Control AddGUIItem(
            PELMETRALabelStrip yLabelStrip,
            string yOperationName,
            PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left)
        {
            // The prefix is checked before any factory lookup, so any name starting with
            // "SEPARATOR_", such as "SEPARATOR_2", becomes a separator. Every separator is added
            // under the fixed name "SEPARATOR_".
            if (yOperationName.StartsWith("SEPARATOR_")) // zuerst, laufzeitkosten
            {
                return yLabelStrip.PELMETRAAddSeparator("SEPARATOR_", yAlign);
            }

            // AddOperationLabel tries CreateLabel first and adds the label to the strip when one
            // is built. It returns null for names CreateLabel does not know, which then fall
            // through to CreateOtherItem.
            PELMETRALabel label = AddOperationLabel(yLabelStrip, yOperationName, yAlign);

            // das Label wurde in der Factory erstellt, alles eingestellt.
            if (label != null)
            {
                label.LabelStripAlignment = yAlign;
                yLabelStrip.PELMETRAAddLabel(label, PELMETRALabelStripAlignment.None);
                return label;
            }

            // keine Labelstrip Operation:  Special controls
            Control lControl = CreateOtherItem(yOperationName);
            // Only FONT_NAME_ASSIGN, FONT_SIZE_ASSIGN and PARAGRAPH_BULLET_STYLE produce a control
            // here.
            if (lControl != null)
            {
                // Plain controls have no LabelStripAlignment, so the strip alignment is turned
                // into a Dock style instead.
                lControl.Dock = PELMETRALabelStrip.GetDockStyleFromAligment(yAlign);
                yLabelStrip.E2XControlAdd(lControl);
                return lControl;
            }

            // Returns null when the name is neither a separator, nor a label name, nor a special
            // control name. In that case nothing is added to the strip, and callers must check for
            // null.
            return null;
        }

        /// <summary>
        /// für andere Zwecke einbinden
        /// </summary>
        /// <param name="yLabelStrip">Basis-LabelStrip</param>
        /// <param name="yOperationName">Operationsname</param>
        /// <param name="yAlign">Ausrichtung im Labelstrip</param>
        /// <returns>erzeugtes Label, oder null</returns>
        public static PELMETRALabel AddOperationLabel(
            PELMETRALabelStrip yLabelStrip,
            string yOperationName,
            PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left)
        {
            // Builds the label and adds it to the given strip in one step. Names handled only by
            // CreateOtherItem, such as FONT_NAME_ASSIGN, give null here and add nothing.
            PELMETRALabel label = CreateLabel(yOperationName);

            // das Label wurde in der Factory erstellt, alles eingestellt.
            if (label != null)
            {
                // The requested alignment is stored on the label itself, and the add call is given
                // None.
                label.LabelStripAlignment = yAlign;
                yLabelStrip.PELMETRAAddLabel(label, PELMETRALabelStripAlignment.None);
                return label;
            }

            return null;
        }

        /// <summary>
        /// Statische Methode in der Klasse SteuerBaukasten
        /// </summary>
        /// <param name="yOperationName">NUR FÜR DROPDOWN-BOXEN</param>
        /// <returns>das gescgaffene Control oder null</returns>
        public static Control CreateOtherItem(string yOperationName)
        {
            // Builds the non-label controls. Unknown names return null, and no control is added to
            // any strip here.
            switch (yOperationName)
            {
                // DropDownitems
                case "FONT_NAME_ASSIGN":
                    return CreateAndCustomizeControl(
                            new E2KRTFBoxFontNameDropDown(),
                            yOperationName,
                            "Wählen Sie die Schriftart",
                            c =>
                            {
                                if (c is PELMETRADropDownBoxBase d)
                                {
                                    // The font-name dropdown is 146 pixels wide and the font-size
                                    // dropdown below is 50. Both get a 1-pixel border margin and
                                    // 3-pixel padding, set only when the control derives from
                                    // PELMETRADropDownBoxBase.
                                    d.Width = 146;
                                    d.BorderMargin = new Padding(1);
                                    d.Padding = new Padding(3);
                                }
                            });

                case "FONT_SIZE_ASSIGN":
                    return CreateAndCustomizeControl(
                            new E2KRTFBoxFontSizeDropDown(),
                            yOperationName,
                            "Wählen Sie die Schriftgröße",
                            c =>
                            {
                                if (c is PELMETRADropDownBoxBase d)
                                {
                                    d.Width = 50;
                                    d.BorderMargin = new Padding(1);
                                    d.Padding = new Padding(3);
                                }
                            });

                case "PARAGRAPH_BULLET_STYLE":
                    return CreateAndCustomizeControl(
                        new E2KRTFBoxBulletInfoLabelDropDown(),
                        yOperationName,
                        "Bullets",
                        c => { return; });
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets up a new control in place and returns the same instance, so callers can build and
        /// return it in one expression.
        /// </summary>
        private static Control CreateAndCustomizeControl(
            Control c,
            string yOperationName,
            string yToolTipText,
            Action<Control> yCustomizeAction = null)
        {
            // The control's Name becomes the operation name, the same string the switch statements
            // in this class use as their key.
            c.Name = yOperationName;
            // A null action skips customization and leaves the Name as the only change.
            yCustomizeAction?.Invoke(c);

            return c;
        }

        /// <summary>
        /// Baut eine LabelStripOperation auf UND schreibt alles richtig rein
        /// </summary>
        /// <param name="yOperationName">Name im Operationskatalog</param>
        /// <returns>Fertiges Label oder NULL</returns>
        public static PELMETRALabel CreateLabel(string yOperationName)
        {
            // There is no default case, so any name not listed leaves lLabel null and the method
            // returns null.
            PELMETRALabel lLabel = null;
            string lOperationName1 = yOperationName;

            switch (lOperationName1)
            {
                // Every plain button label here is built with the same settings: image only,
                // aligned left. Only the name, the German text and the image differ.
                case "FONT_SIZE_INCREASE":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Schriftgrad vergrößern",
                        PELMETRAImageNames.FORMAT.FontIncrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "FONT_SIZE_DECREASE":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Schriftgrad verkleinern",
                        PELMETRAImageNames.FORMAT.FontDecrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "FONT_STYLE_BOLD":
                    // The customizing lambda stores the font-style flag in the label's Tag.
                    // HandleItemGUIAttributes reads it back with GetTagAs, and HandleItemOperation
                    // reads it with a type test; without it, the style buttons would do nothing.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Fett",
                        PELMETRAImageNames.FORMAT.FontBold,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Bold;
                            });
                    break;
                case "FONT_STYLE_ITALIC":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Kursiv",
                        PELMETRAImageNames.FORMAT.FontItalic,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Italic;
                            });
                    break;
                case "FONT_STYLE_UNDERLINE":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Unterstrichen",
                        PELMETRAImageNames.FORMAT.FontUnderline,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Underline;
                            });
                    break;
                case "FONT_STYLE_STRIKEOUT":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Durchgestrichen",
                        PELMETRAImageNames.FORMAT.FontStrikeout,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Strikeout;
                            });
                    break;
                case "FONT_STYLE_SUBSCRIPT":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Tiefgestellt",
                        PELMETRAImageNames.FORMAT.FontSubscript,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Subscript;
                            });
                    break;
                case "FONT_STYLE_SUPERSCRIPT":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Hochgestellt",
                        PELMETRAImageNames.FORMAT.FontSuperscript,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Superscript;
                            });
                    break;
                case "FONT_STYLE_PROTECTED":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Schreibschutz",
                        PELMETRAImageNames.TEXT.TagsProtect,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxFontStyles.Protected;
                            });
                    break;
                case "FONT_STYLE_RESET":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Formatierungen löschen",
                        PELMETRAImageNames.FORMAT.FontErase,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "FONT_TRANSFER_FORMAT":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Format übertragen",
                        PELMETRAImageNames.FORMAT.FontBrush,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "COLORS_FORECOLOR":
                    // The color pickers are label subclasses created directly, without the label
                    // factory. HandleItemOperation acts on them only when e.Tag holds a Color.
                    lLabel = new E2KRTFBoxColorPickerLabelDropDown();
                    break;
                case "COLORS_BACKCOLOR":
                    lLabel = new E2KRTFBoxBackColorPickerLabelDropDown();
                    break;
                // One menu label groups the four text operations. Its menu items use the names
                // TEXT_PROPER, TEXT_TOLOWER, TEXT_TOUPPER and TEXT_TRIMALL, which
                // HandleItemOperation sends to the shared ChangeText call.
                case "TEXT_OPERATIONS_MENU":
                    PELMETRALabelWithMenu lLabelWithUpperLowerMenu =
                        PELMETRALabelFactory.CreateLabelWithMenu(
                            lOperationName1,
                            "Groß/Kleinbuchstaben",
                            PELMETRAImageNames.FORMAT.FontUpperLower,
                            string.Empty,
                            string.Empty,
                            true,
                            PELMETRALabelStripAlignment.Left,
                            PELMETRALabelStripDisplayStyle.ImageOnly);
                    lLabelWithUpperLowerMenu.DropDownOnButtonClick = true;
                    lLabelWithUpperLowerMenu.PELMETRAAddItem(
                        "TEXT_PROPER",
                        "Groß/Kleinschreibung",
                        Shortcut.None,
                        PELMETRAImageNames.EDIT.Proper,
                        PELMETRASeparator.No,
                        "Erstes Zeichen Wort im Wort groß schreiben");
                    lLabelWithUpperLowerMenu.PELMETRAAddItem(
                        "TEXT_TOLOWER",
                        "->kleinbuchstaben",
                        Shortcut.None,
                        PELMETRAImageNames.EDIT.ToLower,
                        PELMETRASeparator.No,
                        "");
                    lLabelWithUpperLowerMenu.PELMETRAAddItem(
                        "TEXT_TOUPPER",
                        "->GROSSBUCHSTABEN",
                        Shortcut.None,
                        PELMETRAImageNames.EDIT.ToUpper,
                        PELMETRASeparator.No,
                        "");
                    lLabelWithUpperLowerMenu.PELMETRAAddItem(
                        "TEXT_TRIMALL",
                        "Leerzeichen entfernen",
                        Shortcut.None,
                        PELMETRAImageNames.EDIT.Trim,
                        PELMETRASeparator.Yes,
                        "Entfernt alle führenden Leerzeichen in allen Zeilen");
                    lLabel = lLabelWithUpperLowerMenu;
                    break;

                // Gruppierung Paragraph
                case "PARAGRAPH_ALIGN_LEFT":
                    // Alignment labels carry their alignment value in the Tag.
                    // HandleItemGUIAttributes reads it to set visibility and selection, and
                    // HandleItemOperation reads it to apply the alignment in RTF mode.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Linksbündig",
                        PELMETRAImageNames.FORMAT.AlignLeft,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxAlignmentStyles.Left;
                            });
                    break;
                case "PARAGRAPH_ALIGN_RIGHT":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Rechtsbündig",
                        PELMETRAImageNames.FORMAT.AlignRight,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxAlignmentStyles.Right;
                            });
                    break;
                case "PARAGRAPH_ALIGN_CENTER":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Zentriert",
                        PELMETRAImageNames.FORMAT.AlignCenter,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxAlignmentStyles.Center;
                            });
                    break;
                case "PARAGRAPH_ALIGN_JUSTIFY":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Blocksatz",
                        PELMETRAImageNames.FORMAT.AlignJustify,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly,
                        (l) =>
                            {
                                l.Tag = PELMETRARichTextBoxAlignmentStyles.Justify;
                            });
                    break;
                case "PARAGRAPH_INDENT_INCREASE":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Einzug links(gesamter Absatz) vergrößern",
                        PELMETRAImageNames.FORMAT.IndentIncrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                // This name ends with a space, and so do the case labels in both handlers. The
                // label's name and the handlers stay matched only while all of them keep that
                // space; the same applies to PARAGRAPH_HANGING_DECREASE below.
                case "PARAGRAPH_INDENT_DECREASE ":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Einzug links(gesamter Absatz)  verkleinern",
                        PELMETRAImageNames.FORMAT.IndentDecrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "PARAGRAPH_HANGING_INCREASE":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Einzug links(hängend) vergrößern",
                        PELMETRAImageNames.FORMAT.HangingIncrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "PARAGRAPH_HANGING_DECREASE ":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Einzug links(hängend) verkleinern",
                        PELMETRAImageNames.FORMAT.HangingDecrease,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;

                // Ausgabe und Diagnose-Gruppe
                case "LAYOUT_SHOW_PAGELAYOUT":
                    // LAYOUT_SHOW_PAGELAYOUT gets a label, but neither handler in this class has a
                    // case for it. Its click is handled only if a HandleOperationOccurred
                    // subscriber deals with it.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Seiten einrichten",
                        PELMETRAImageNames.PRINT.ChangeOrientation,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "VIEW_WORDWRAP":
                    // The word-wrap label is always built, but clicking it changes the box only in
                    // plain-text mode. In RTF mode HandleItemOperation just logs a message.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "WordWrap",
                        PELMETRAImageNames.SPECIALCHARS.NewLine,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "VIEW_SHOW_NONEDITREGION":
                    // The non-edit-region item has its own label class. Both handler switches have
                    // empty cases for this name.
                    lLabel = new E2KRTFBoxNonEditRegionLabel();
                    break;
                case "VIEW_SHOW_SPECIALCHARS":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                            lOperationName1,
                            "Sonderzeichen einblenden",
                            PELMETRAImageNames.FORMAT.ShowSpecialChars,
                            string.Empty,
                            string.Empty,
                            true,
                            PELMETRALabelStripAlignment.Left,
                            PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "DIAGNOSTIC_RTF_INSPECTOR":
                    // The inspector and RTF-change labels have no case in HandleItemOperation, so
                    // their clicks reach the default branch and stay unhandled there.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "Inspector",
                        PELMETRAImageNames.GLASSES.Form,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "DIAGNOSTIC_RTF_TEXT_CHANGER":
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "RTF-Ändern",
                        PELMETRAImageNames.OFFICE.Word2003,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
                case "DIAGNOSTIC_RTF_PROPERTIES":
                    // This is the only diagnostic label that HandleItemOperation handles, by
                    // opening the property tool window.
                    lLabel = PELMETRALabelFactory.CreateLabel(
                        lOperationName1,
                        "RTF-Properties",
                        PELMETRAImageNames.DOCUMENT.Properties,
                        string.Empty,
                        string.Empty,
                        true,
                        PELMETRALabelStripAlignment.Left,
                        PELMETRALabelStripDisplayStyle.ImageOnly);
                    break;
            }

            // Returns the configured label, or null for a name that no case above matches.
            return lLabel;
        }

        #endregion Public Methods
    }
}
