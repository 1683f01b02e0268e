/*
 * Defines a message item among the user-defined variables, made of a message type, a text and a
 * Visible flag. These are stored in XML after the base definition's data. The item reports its
 * data type as Message and returns false from ShowInitialTag. It also maps its message type to a
 * big result image key for display.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################

	[Serializable]
	public class E2KUDVMessageDefinition : E2KUDVDefinitionBase
	{
		// ------------------------------------------------------------------------------------------------

        public override bool ShowInitialTag()
        {
            return false;
        }

        protected override E2KUDVDataType GetDataType()
        {
            return E2KUDVDataType.Message;
        }

        #region Attributes

        private E2KUDVMessageDefinitionType _messageTyp;
        private string _messageText = "";
        private bool _visible = true;

        #endregion

        public E2KUDVMessageDefinition()
        {
        }

		#region  Properties

        public string GetImageKeyName()
        {
            // Info, Warning and Error each map to their own big result image, and any other enum
            // value falls back to the info image.
            switch (_messageTyp)
            {
                case E2KUDVMessageDefinitionType.Info:
                    return PELMETRAImageNames.RESULTS.BigInfo;
                case E2KUDVMessageDefinitionType.Warning:
                    return PELMETRAImageNames.RESULTS.BigWarning;
                case E2KUDVMessageDefinitionType.Error:
                    return PELMETRAImageNames.RESULTS.BigError;
                default:
                    break;
            }
            return PELMETRAImageNames.RESULTS.BigInfo;
        }


        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // The new instance supplies the fallbacks. Because _messageTyp has no initializer, its
            // fallback is the enum's default value.
            E2KUDVMessageDefinition tStd = new E2KUDVMessageDefinition();

            _messageTyp = PELMETRAXmlHelper.GetEnum<E2KUDVMessageDefinitionType>("MessageTyp", tStd._messageTyp, yNode);
            _messageText = PELMETRAXmlHelper.GetMultiLineString("MessageText", tStd._messageText, yNode);
            // Visible is kept as an attribute, while MessageText goes through the multi-line
            // string helper so line breaks survive.
            _visible = XmlHelper.GetAttributeValue("Visible", tStd.Visible, yNode);
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            E2KUDVMessageDefinition tStd = new E2KUDVMessageDefinition();
            // All three values are written on every call, after the base data, with no comparison
            // against defaults.
            PELMETRAXmlHelper.SetEnum<E2KUDVMessageDefinitionType>("MessageTyp", _messageTyp, yNode, yDocument);
            PELMETRAXmlHelper.SetMultiLineString("MessageText", _messageText, yNode, yDocument);
            XmlHelper.SetAttributeValue("Visible", _visible, yNode, yDocument);
        }

        public E2KUDVMessageDefinitionType MessageTyp
        {
            get { return _messageTyp; }
            set { _messageTyp = value; }
        }

		public string MessageText
		{
			get { return _messageText; }
			set { _messageText = value; }
		}

		public bool Visible
		{
			set { _visible = value; }
			get { return _visible; }
		}



        #endregion
    }

    // ################################################################################################
}
