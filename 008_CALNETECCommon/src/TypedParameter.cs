/*
 * A name, type and value held as strings, persisted as XML through the attributes Name, Typ and
 * Wert. Values longer than 50 characters are written into a Wert child node, with an empty
 * attribute left in their place. dfTypedType maps the type string to an enum by exact full type
 * name.
 */
using System;
using System.Xml;

namespace CALNETEC.Common;

[Serializable]
public sealed class TypedParameter : IXmlNodeSaveable
   {
   public TypedParameter()
      {
      }

   public String dfName
      {
      get { return _name; }
      set { _name = value; }
      }

   public String dfType
      {
      get { return _type; }
      set { _type = value; }
      }

   /// <summary>
   /// Matching is exact and case-sensitive; any other string, including the empty one, reads back
   /// as Undefiniert.
   /// </summary>
   public TypedParameterType dfTypedType
      {
      get
         {
         switch ( _type )
            {
            case "System.Boolean": return TypedParameterType.Boolean;
            case "System.DateTime": return TypedParameterType.DateTime;
            case "System.Guid": return TypedParameterType.Guid;
            case "System.Int32": return TypedParameterType.Int32;
            case "System.Int64": return TypedParameterType.Int64;
            case "System.String": return TypedParameterType.String;
            case "CALNETEC.Common.IXmlNodeSaveable": return TypedParameterType.IXmlNodeSaveable;
            default: return TypedParameterType.Undefiniert;
            }
         }
      set
         {
         switch ( value )
            {
            case TypedParameterType.Boolean: dfType = "System.Boolean"; break;
            case TypedParameterType.DateTime: dfType = "System.DateTime"; break;
            case TypedParameterType.Guid: dfType = "System.Guid"; break;
            case TypedParameterType.Int32: dfType = "System.Int32"; break;
            case TypedParameterType.Int64: dfType = "System.Int64"; break;
            case TypedParameterType.String: dfType = "System.String"; break;
            case TypedParameterType.IXmlNodeSaveable: dfType = "CALNETEC.Common.IXmlNodeSaveable"; break;
            // Undefiniert, or any unlisted value, stores an empty string, which the getter maps
            // back to Undefiniert.
            default: dfType = ""; break;
            }
         }
      }

   public String dfValue
      {
      get { return _value; }
      set { _value = value; }
      }

   void IXmlNodeSaveable.ReadFromXmlNode( XmlNode yNode )
      {
      dfName = XmlHelper.GetAttributeValue( "Name", string.Empty, yNode );
      dfType = XmlHelper.GetAttributeValue( "Typ", string.Empty, yNode );
      dfValue = XmlHelper.GetAttributeValue( "Wert", string.Empty, yNode );
      // The child node is used only when the attribute value fails IsNullOrEmptyTrimmed. If
      // several Wert children exist, the last one wins.
      if ( dfValue.IsNullOrEmptyTrimmed() )
         {
         foreach ( XmlNode vNode in yNode.ChildNodes )
            {
            if ( vNode.LocalName == "Wert" )
               {
               dfValue = XmlHelper.GetNodeContent( vNode, "" );
               }
            }
         }
      }

   void IXmlNodeSaveable.WriteToXmlNode( XmlNode yNode, XmlDocument yDocument )
      {
      XmlHelper.SetAttributeValue( "Name", dfName, yNode, yDocument );
      XmlHelper.SetAttributeValue( "Typ", dfType, yNode, yDocument );
      // Example: a 51-character value goes into a child node, while a 50-character value stays in
      // the attribute. A null dfValue throws NullReferenceException here.
      if ( dfValue.Length > 50 )
         {
         XmlHelper.SetAttributeValue( "Wert", "", yNode, yDocument );
         XmlNode vNode = XmlHelper.CreateSubNode( "Wert", yNode, yDocument );
         XmlHelper.SetNodeContent( this.dfValue, vNode, yDocument );
         }
      else
         {
         XmlHelper.SetAttributeValue( "Wert", dfValue, yNode, yDocument );
         }
      }

   /// <summary>
   /// Empty defaults keep reads and the Length check in WriteToXmlNode working before any property
   /// is set.
   /// </summary>
   private String _name = string.Empty;
   private String _value = string.Empty;
   private String _type = string.Empty;
   }    // TypedParameter
