/*
 * Copies descriptions from documentation attributes into the WSDL and XSD that WCF generates for a
 * service. The attribute works as a contract and operation behavior: ApplyDispatchBehavior records
 * the contract or operation it is attached to, and ExportContract later writes summary, returns
 * and param child nodes under the documentation elements of port types and operations.
 * ExportContract then looks up the XsdDataContractExporter in the exporter's State and adds
 * xs:documentation annotations to wrapper elements, data types, members and enum values, walking
 * through member types recursively. A state object kept in the same exporter State is shared by
 * every attribute instance, so a type whose root element was already annotated is not visited
 * again.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web.Services.Description;

namespace CALNETEC.Common.WCF
{
  /// <summary>
  /// AllowMultiple is true, so several descriptions (for example one per language) can sit on one
  /// target; DescriptionText merges them per language.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = true)]
  public class WsdlDescriptionAttribute : WsdlDocumentationAttribute, IContractBehavior, IOperationBehavior, IWsdlExportExtension
  {
    /// <summary>
    /// Receives the messages logged when a described member has no matching schema object.
    /// </summary>
    private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("WsdlDescription");
    /// <summary>
    /// Static and created on first use in WriteTo; it serves only as the factory for XmlText nodes
    /// and is shared by all instances.
    /// </summary>
    private static XmlDocument _dummyDoc = null;

    /// <summary>
    /// Taken from the WsdlExporter state on the first ExportContract call that finds one; while it
    /// is null, ExportOperationDescription skips every XSD annotation step.
    /// </summary>
    private XsdDataContractExporter _xsdExporter = null;
    /// <summary>
    /// Set by ApplyDispatchBehavior; when set, ExportContract exports this whole contract no matter
    /// which overload called it.
    /// </summary>
    private ContractDescription _appliedToContractDescription = null;
    /// <summary>
    /// Set by the operation-level ApplyDispatchBehavior; used only when no contract was recorded.
    /// </summary>
    private OperationDescription _appliedToOperationDescription = null;

    /// <summary>
    /// Collects description texts grouped by language, with the language as the key after trimming
    /// and upper-casing.
    /// </summary>
    private class DescriptionText
    {
      private StringBuilder _sbDescription = new StringBuilder();
      /// <summary>
      /// One builder per normalized language key, holding every description added for that
      /// language.
      /// </summary>
      private HashtableEx<string, StringBuilder> _htexDescriptionsByLanguage = new HashtableEx<string, StringBuilder>();
      /// <summary>
      /// Keeps the language spelling that was first seen for each key, so output uses that
      /// spelling; "de" and later "DE " share key "DE" and "de" is written.
      /// </summary>
      private HashtableEx<string, string> _htexLanguages = new HashtableEx<string, string>();

      public DescriptionText()
      {
      }

      public bool IsEmpty
      {
        // Add ignores empty descriptions, so IsEmpty is true until at least one non-empty text has
        // been added.
        get { return (_htexDescriptionsByLanguage.Count <= 0); }
      }

      public void Add(string yDescription, string yLang)
      {
        if (!StringHelpers.IsNullOrEmpty(yDescription))
        {
          // Normalizes the key, for example " en-us" becomes "EN-US"; the untouched yLang is what
          // gets stored for output.
          string lang = yLang.ToUpperInvariant().Trim();

          if(!_htexLanguages.ContainsKey(lang))
            _htexLanguages[lang] = yLang;

          // The code treats a null result from this lookup as "no builder for this language yet".
          StringBuilder sb = _htexDescriptionsByLanguage[lang];
          if (sb == null)
          {
            sb = new StringBuilder();
            _htexDescriptionsByLanguage[lang] = sb;
          }
          // The first text for a language is stored as it is; later texts go through AppendLine,
          // which writes a line terminator after the added text.
          if (sb.Length > 0)
            sb.AppendLine(yDescription);
          else
            sb.Append(yDescription);
        }
      }
      public void Add(WsdlDocumentationAttribute yWDA)
      {
        if (yWDA != null)
          Add(yWDA.Description, yWDA.Lang);
      }

      /// <summary>
      /// Rewrites the annotation with one xs:documentation per language, ordered by normalized key,
      /// with each line of the text as its own text node and xml:lang set when a language spelling
      /// exists.
      /// </summary>
      public void WriteTo(XmlSchemaAnnotation yAnnotation)
      {
        // Leider muss für die einzelnen XML-Text-Elemente ein XMLDocument angegeben werden.
        if (_dummyDoc == null)
          _dummyDoc = new XmlDocument();

        // Clearing first means annotating the same schema object twice replaces the earlier
        // documentation rather than adding to it.
        yAnnotation.Items.Clear();
        List<string> languages = new List<string>(_htexDescriptionsByLanguage.Keys);
        // Sorting fixes the output order, for example "DE" before "EN", independent of insertion
        // order.
        languages.Sort();

        foreach (string language in languages)
        {
          StringBuilder sbDescription = _htexDescriptionsByLanguage[language];
          string strDescription = sbDescription.ToString();

          // Two-argument lookup, with empty text as the second argument; a blank result leaves
          // xml:lang unset.
          string strLanguage = _htexLanguages[language, ""];

          XmlSchemaDocumentation doc = new XmlSchemaDocumentation();
          if (!StringHelpers.IsNullOrEmptyTrimmed(strLanguage))
            doc.Language = strLanguage;

          List<XmlText> texts = new List<XmlText>();
          // Each line becomes a separate XmlText node in the documentation markup.
          string[] lines = StringHelpers.SplitToLines(strDescription);
          foreach (string line in lines)
          {
            XmlText textNode = _dummyDoc.CreateTextNode(line);
            texts.Add(textNode);
          }

          doc.Markup = texts.ToArray();
          yAnnotation.Items.Add(doc);
        }
      }

      /// <summary>
      /// Adds one child node named yNodeName under yNode for each language, sets lang and any extra
      /// attributes on it, and puts the whole text as its content; order follows the dictionary's
      /// enumeration, not the sorted order used in WriteTo.
      /// </summary>
      public void WriteToSubNodeContent(string yNodeName, XmlNode yNode, XmlDocument yDocument, NameValueCollection yOptionalAttributes)
      {
        foreach(KeyValuePair<string, StringBuilder> kvp in _htexDescriptionsByLanguage)
        {
          string language = kvp.Key;
          string description = kvp.Value.ToString();
          string nativeLanguageName = _htexLanguages[language,""];

          XmlNode newNode = XmlHelper.CreateSubNode(yNodeName, yNode, yDocument);

          if(!StringHelpers.IsNullOrEmptyTrimmed(nativeLanguageName))
            XmlHelper.SetAttributeValueEN(@"lang", nativeLanguageName, newNode, yDocument);
          // yOptionalAttributes must not be null; callers pass either an empty collection or one
          // holding the parameter "name".
          foreach(string key in yOptionalAttributes.AllKeys)
            XmlHelper.SetAttributeValueEN(key, yOptionalAttributes[key], newNode, yDocument);

          XmlHelper.SetNodeContent(description, newNode, yDocument);
        }
      }
    }

    /// <summary>
    /// Kept in WsdlExporter.State under its own type as the key, so every attribute instance
    /// exporting through one exporter sees the same record.
    /// </summary>
    private class MyOwnWsdlExporterState
    {
      /// <summary>
      /// Only the keys matter (values are null): the types whose global root element has already
      /// been annotated.
      /// </summary>
      private HashtableEx<Type, Object> _htexDescribedTypes = new HashtableEx<Type, Object>();

      public MyOwnWsdlExporterState()
      {
      }

      public HashtableEx<Type, Object> HtexDescribedTypes
      {
        get { return _htexDescribedTypes; }
      }
    }

    public WsdlDescriptionAttribute()
      : base()
    {
    }

    public WsdlDescriptionAttribute(string yDescription)
      : base(yDescription)
    {
    }

    /// <summary>
    /// The AddAnnotation overloads all return early on null or empty text, so existing annotations
    /// are left alone when there is nothing to write.
    /// </summary>
    private void AddAnnotation(XmlSchemaAnnotation yAnnotation, DescriptionText yDescriptions)
    {
      if (yDescriptions == null || yDescriptions.IsEmpty)
        return;

      yDescriptions.WriteTo(yAnnotation);
    }
    /// <summary>
    /// Creates the annotation on demand so types that get no description gain no empty annotation
    /// node.
    /// </summary>
    private void AddAnnotation(XmlSchemaType ySchemaType, DescriptionText yDescriptions)
    {
      if (yDescriptions == null || yDescriptions.IsEmpty)
        return;

      if (ySchemaType.Annotation == null)
        ySchemaType.Annotation = new XmlSchemaAnnotation();

      AddAnnotation(ySchemaType.Annotation, yDescriptions);
    }
    /// <summary>
    /// Same pattern as for types, for global or sequence elements.
    /// </summary>
    private void AddAnnotation(XmlSchemaElement ySchemaElement, DescriptionText yDescriptions)
    {
      if (yDescriptions == null || yDescriptions.IsEmpty)
        return;

      if (ySchemaElement.Annotation == null)
        ySchemaElement.Annotation = new XmlSchemaAnnotation();

      AddAnnotation(ySchemaElement.Annotation, yDescriptions);
    }
    /// <summary>
    /// Used for enumeration facets, which carry the documentation of enum values.
    /// </summary>
    private void AddAnnotation(XmlSchemaFacet yFacet, DescriptionText yDescriptions)
    {
      if (yDescriptions == null || yDescriptions.IsEmpty)
        return;

      if (yFacet.Annotation == null)
        yFacet.Annotation = new XmlSchemaAnnotation();

      AddAnnotation(yFacet.Annotation, yDescriptions);
    }
    /// <summary>
    /// Chooses the overload by runtime type; element, type and facet are separate branches of the
    /// schema object hierarchy, so at most one matches and other kinds are ignored.
    /// </summary>
    private void AddAnnotation(XmlSchemaObject ySchemaObject, DescriptionText yDescriptions)
    {
      XmlSchemaElement schemaElement = ySchemaObject as XmlSchemaElement;
      if (schemaElement != null)
        AddAnnotation(schemaElement, yDescriptions);

      XmlSchemaType schemaType = ySchemaObject as XmlSchemaType;
      if (schemaType != null)
        AddAnnotation(schemaType, yDescriptions);

      XmlSchemaFacet facet = ySchemaObject as XmlSchemaFacet;
      if (facet != null)
        AddAnnotation(facet, yDescriptions);
    }

    /// <summary>
    /// Annotates the schema for yType and recurses into array element types and member types.
    /// yState stops types already annotated at root level, and yExcludeTypes holds the types on the
    /// current recursion path.
    /// </summary>
    private void AddAnnotationForType(Type yType, MyOwnWsdlExporterState yState, Type[] yExcludeTypes)
    {
      if (yType == null)
        return;
      // Only types whose root element received a description are recorded, so undescribed types
      // are walked again each time they are reached from another path.
      if (yState.HtexDescribedTypes.ContainsKey(yType))
        return;
      // Stops cycles: for a class Node with a Node property, the inner visit finds Node in the
      // path and returns.
      if (Array.IndexOf(yExcludeTypes, yType) >= 0)
        return;

      // A fresh copy per call keeps the path of one branch from hiding types in sibling branches.
      List<Type> excludeTypes = new List<Type>(yExcludeTypes);
      excludeTypes.Add(yType);

      DescriptionText descriptions = ExtractDescriptionFromAttributes(yType);

      if (descriptions != null && !descriptions.IsEmpty)
      {
        // Annotates the global root element for the type and records the type in the shared state
        // only when that element exists.
        XmlQualifiedName rootElementName = _xsdExporter.GetRootElementName(yType);

        if (rootElementName != null)
        {
          XmlSchemaElement schemaElement = _xsdExporter.Schemas.GlobalElements[rootElementName] as XmlSchemaElement;
          if (schemaElement != null)
          {
            AddAnnotation(schemaElement, descriptions);
            yState.HtexDescribedTypes[yType] = null;
          }
        }
      }

      XmlSchemaType xsType = null;
      // Members are walked only when the exporter has a global schema type for yType; otherwise
      // the method ends here.
      XmlQualifiedName qualifiedSchemaTypeName = _xsdExporter.GetSchemaTypeName(yType);
      if (qualifiedSchemaTypeName != null)
        xsType = _xsdExporter.Schemas.GlobalTypes[qualifiedSchemaTypeName] as XmlSchemaType;

      if (xsType != null)
      {
        if (descriptions != null && !descriptions.IsEmpty)
          AddAnnotation(xsType, descriptions);

        // Only public instance fields and properties are scanned, so data members that are not
        // public are not reached.
        FieldInfo[] fi = yType.GetFields(BindingFlags.Public | BindingFlags.Instance);
        PropertyInfo[] pi = yType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

        List<MemberInfo> members = new List<MemberInfo>();
        members.AddRange(fi);
        members.AddRange(pi);


        // Enum values are public static fields; their EnumMember names match the enumeration
        // facets of the simple type.
        if (yType.IsEnum) // Enums haben neben den Instanzproperties normalerweise einen Wert pro Enum-Element (als statische Felder)
        {
          FieldInfo[] enumMembers = yType.GetFields(BindingFlags.Static | BindingFlags.Public);
          members.AddRange(enumMembers);
        }
        // Array also continue decending into elementsytpe and adding attributes
        else if (yType.IsArray && yType.HasElementType)
        {
          // The element type is visited with the current path, so an array of a described class
          // gets its element type annotated.
          Type ienumerableType = yType.GetElementType();
          if (ienumerableType != null)
            AddAnnotationForType(ienumerableType, yState, excludeTypes.ToArray());
        }

        foreach (MemberInfo member in members)
        {
          string name = null;
          // Only an explicit DataMember Name is used; if that is empty, the EnumMember Value is
          // tried, and a member with neither is skipped, including the recursion into its type.
          object[] attributes = member.GetCustomAttributes(typeof(DataMemberAttribute), false);
          foreach (DataMemberAttribute dma in attributes)
          {
            name = dma.Name;
            break;
          }
          if (StringHelpers.IsNullOrEmpty(name))
          {
            attributes = member.GetCustomAttributes(typeof(EnumMemberAttribute), false);
            foreach (EnumMemberAttribute ema in attributes)
            {
              name = ema.Value;
              break;
            }
          }

          if (!StringHelpers.IsNullOrEmptyTrimmed(name))
          {
            DescriptionText memberDescriptions = ExtractDescriptionFromAttributes(member);
            if (memberDescriptions != null && !memberDescriptions.IsEmpty)
            {
              // Matches the name against the elements or enumeration facets of the holding schema
              // type.
              XmlSchemaObject xso = GetFieldCorrespondingSchemaObject(xsType, name);
              if (xso != null)
              {
                AddAnnotation(xso, memberDescriptions);
              }
              else
              {
                if (member != null)
                  DebugLogE.WriteLine(_logChannel, string.Format("{0} für Member {1} in Typ {2}: kein Schemaobject gefunden!", @"WsdlDocumentationAttribute", member.Name, member.DeclaringType));
              }
            }

            // Rekursiv
            Type memberType = null;
            // Recurses into the declared field or property type with this type added to the path.
            if (member is FieldInfo)
              memberType = ((FieldInfo)member).FieldType;
            else if (member is PropertyInfo)
              memberType = ((PropertyInfo)member).PropertyType;

            if (memberType != null)
            {
              AddAnnotationForType(memberType, yState, excludeTypes.ToArray());
            }
          }
        }
      }
    }

    /// <summary>
    /// Finds the schema object that a member name maps to: direct element children of a sequence or
    /// choice particle of a complex type, or the enumeration facets of a simple-type restriction.
    /// Names compare case-sensitively; nested groups are not searched, and a miss is logged before
    /// null is returned.
    /// </summary>
    private XmlSchemaObject GetFieldCorrespondingSchemaObject(XmlSchemaType yHoldingXSType, string yName)
    {
      XmlSchemaComplexType complexType = yHoldingXSType as XmlSchemaComplexType;
      XmlSchemaSimpleType simpleType;
      if (complexType != null)
      {
        XmlSchemaSequence sequence = complexType.Particle as XmlSchemaSequence;
        XmlSchemaChoice choice = complexType.Particle as XmlSchemaChoice;
        if (sequence != null)
        {
          foreach (XmlSchemaObject smpObj in sequence.Items)
          {
            XmlSchemaElement element = smpObj as XmlSchemaElement;
            if (element != null)
            {
              if (element.Name == yName)
                return element;
            }
          }
        }

        if (choice != null)
        {
          foreach (XmlSchemaObject smpObj in choice.Items)
          {
            XmlSchemaElement element = smpObj as XmlSchemaElement;
            if (element != null)
            {
              if (element.Name == yName)
                return element;
            }
          }
        }
        // Logs complex types whose particle is neither a sequence nor a choice, because their
        // members cannot be found here.
        if (sequence == null && choice == null)
        {
          DebugLogE.WriteLine(_logChannel, string.Format("ComplexType {0}: Particle: {1}", complexType.QualifiedName, complexType.Particle));
        }
      }

      simpleType = yHoldingXSType as XmlSchemaSimpleType;
      if (simpleType != null)
      {
        XmlSchemaSimpleTypeRestriction restriction = simpleType.Content as XmlSchemaSimpleTypeRestriction;
        if (restriction != null)
        {
          foreach (XmlSchemaObject xsoFacet in restriction.Facets)
          {
            // Hard cast: every item in the facet collection is taken to be an XmlSchemaFacet.
            XmlSchemaFacet facet = (XmlSchemaFacet)xsoFacet;
            XmlSchemaEnumerationFacet enumFacet = facet as XmlSchemaEnumerationFacet;
            if (enumFacet != null)
            {
              // The facet value is the serialized enum name, so yName must be the EnumMember
              // Value.
              if (yName == enumFacet.Value)
                return facet;
            }
          }
        }
      }

      // Logs schema types that are neither complex nor simple.
      if (yHoldingXSType != null && complexType == null && simpleType == null)
      {
        DebugLogE.WriteLine(_logChannel, string.Format("XSType {0}: Weder ComplexType noch SimpleType ({1})!", yHoldingXSType.QualifiedName, yHoldingXSType));
      }
      // Logged for every miss, in addition to the more specific messages above.
      if (yHoldingXSType != null)
      {
        DebugLogE.WriteLine(_logChannel, string.Format("XSType {0}: SchemaObject \"{1}\" nicht gefunden!", yHoldingXSType.QualifiedName, yName));
      }

      return null;
    }

    private DescriptionText ExtractDescriptionFromAttributes(Type yType)
    {
      // Non-inherited attributes only; subclasses such as this attribute and
      // WsdlParamDescriptionAttribute match as well.
      object[] attributes = yType.GetCustomAttributes(typeof(WsdlDocumentationAttribute), false);
      return ExtractDescriptionFromAttributes(attributes);
    }
    private DescriptionText ExtractDescriptionFromAttributes(MemberInfo yMemberInfo)
    {
      object[] attributes = yMemberInfo.GetCustomAttributes(typeof(WsdlDocumentationAttribute), false);
      return ExtractDescriptionFromAttributes(attributes);
    }
    /// <summary>
    /// Always returns a DescriptionText, possibly empty, so callers test IsEmpty rather than null.
    /// </summary>
    private DescriptionText ExtractDescriptionFromAttributes(object[] yAttributes)
    {
      DescriptionText descriptions = new DescriptionText();

      foreach (object attribute in yAttributes)
      {
        WsdlDocumentationAttribute wdattr = attribute as WsdlDocumentationAttribute;
        if (wdattr != null)
          descriptions.Add(wdattr);
      }

      return descriptions;
    }

    /// <summary>
    /// IWsdlExportExtension entry point: it passes no port type and no contract, so it acts only if
    /// ApplyDispatchBehavior recorded a target.
    /// </summary>
    public void ExportContract(WsdlExporter yExporter, WsdlContractConversionContext yContext)
    {
      ExportContract(yExporter, yContext, null, null);
    }
    /// <summary>
    /// Exports yContractDescription into every port type of every generated WSDL document; without
    /// a context, operations are matched by name.
    /// </summary>
    public void ExportContract(WsdlExporter yExporter, ContractDescription yContractDescription)
    {
      foreach (System.Web.Services.Description.ServiceDescription serviceDescription in yExporter.GeneratedWsdlDocuments)
      {
        foreach (PortType portType in serviceDescription.PortTypes)
        {
          ExportContract(yExporter, null, portType, yContractDescription);
        }
      }
    }
    public void ExportContract(WsdlExporter yExporter, WsdlContractConversionContext yContext, PortType yPortType, ContractDescription yContractDescription)
    {
      // The schema exporter is taken only once per instance, even when later calls run against
      // another exporter.
      if (_xsdExporter == null && yExporter.State.TryGetValue(typeof(XsdDataContractExporter), out Object mystate))
        _xsdExporter = mystate as XsdDataContractExporter;

      Object stateObj = null;
      MyOwnWsdlExporterState myOwnState;
      // The shared state is created by the first instance that needs it and reused by all later
      // ones.
      if (yExporter.State.TryGetValue(typeof(MyOwnWsdlExporterState), out stateObj))
      {
        myOwnState = stateObj as MyOwnWsdlExporterState;
      }
      else
      {
        myOwnState = new MyOwnWsdlExporterState();
        yExporter.State.Add(typeof(MyOwnWsdlExporterState), myOwnState);
      }

      // Priority: recorded contract, then recorded operation, then the explicit contract
      // description.
      if (_appliedToContractDescription != null)
      {
        ExportContractDescription(_appliedToContractDescription, yExporter, yContext, yPortType, myOwnState);
      }
      else if (_appliedToOperationDescription != null)
      {
        Operation operation = ExtractOperation(_appliedToOperationDescription, yContext, yPortType);
        ExportOperationDescription(_appliedToOperationDescription, operation, yExporter, myOwnState);
      }
      else if (yContractDescription != null)
      {
        ExportContractDescription(yContractDescription, yExporter, yContext, yPortType, myOwnState);
      }
    }
    /// <summary>
    /// Replaces the port type documentation with summary nodes from the attributes on the contract
    /// type, then exports each operation.
    /// </summary>
    private void ExportContractDescription(ContractDescription yContractDescription, WsdlExporter yExporter, WsdlContractConversionContext yContext, PortType yPortType, MyOwnWsdlExporterState yState)
    {
      if (yContractDescription == null)
        return;

      PortType portType = null;
      // The conversion context's port type is preferred; the explicit port type is used for the
      // overload that has no context.
      if (yContext != null)
      {
        portType = yContext.WsdlPortType;
      }
      else
      {
        portType = yPortType;
      }

      // Textinhalt des urspünglichen WSDLPorttype-Elements löschen
      portType.Documentation = string.Empty;

      // XML-Dokument des WSDLPorttype-Elements herausfinden
      XmlDocument portTypeXmlDoc = portType.DocumentationElement.OwnerDocument;

      // Benutzerdefinierte Attribute-Flags zum ContractDescription-Definitionstyp holen
      DescriptionText typeDescriptions = ExtractDescriptionFromAttributes(yContractDescription.ContractType);

      // wsdl:operation/wsdl:documentation/
      // Anhängen
      typeDescriptions.WriteToSubNodeContent(@"summary", portType.DocumentationElement, portTypeXmlDoc, new NameValueCollection());

      // Alle operations der ContractDescription durchgehen
      foreach (OperationDescription opDesc in yContractDescription.Operations)
      {
        // OperationDescription in der WSDL-Beschreibung (des aktuellen Konversations-Kontexts) ermitteln
        Operation operation = ExtractOperation(opDesc, yContext, portType);

        // ExportOperationDescription returns without work when the operation could not be matched.
        ExportOperationDescription(opDesc, operation, yExporter, yState);
      }
    }
    /// <summary>
    /// Resolves the WSDL operation through the context when there is one, otherwise takes the first
    /// port-type operation with the same name; returns null when nothing matches.
    /// </summary>
    private Operation ExtractOperation(OperationDescription yOperationDescription, WsdlContractConversionContext yContext, PortType yPortType)
    {
      Operation operation = null;
      if (yContext != null)
      {
        operation = yContext.GetOperation(yOperationDescription);
      }
      else
      {
        foreach (Operation portTypeOperation in yPortType.Operations)
        {
          if (portTypeOperation.Name == yOperationDescription.Name)
          {
            operation = portTypeOperation;
            break;
          }
        }
      }
      return operation;
    }
    /// <summary>
    /// Replaces the operation's documentation with summary, returns and param nodes built from
    /// attributes, then annotates the XSD wrapper elements and every body part type when a schema
    /// exporter is present.
    /// </summary>
    private void ExportOperationDescription(OperationDescription yOperationDescription, Operation yOperation, WsdlExporter yExporter, MyOwnWsdlExporterState yState)
    {
      if (yOperationDescription == null || yOperation == null)
        return;

      // Textinhalt des urspünglichen WSDLOperation-Elements löschen
      yOperation.Documentation = string.Empty;

      // XML-Dokument des WSDLOperation-Elements herausfinden
      XmlDocument opXmlDoc = yOperation.DocumentationElement.OwnerDocument;

      // Benutzerdefinierte Attribute-Flags zur OperationDescription-Definition holen
      MethodInfo operationMethod = yOperationDescription.SyncMethod ?? yOperationDescription.TaskMethod;
      // Descriptions come from the synchronous method, or from the task-based method when there is
      // no synchronous one.
      DescriptionText opDesc = ExtractDescriptionFromAttributes(operationMethod);

      // wsdl:operation/wsdl:documentation/prg2wsdl:summary
      // Anhängen
      opDesc.WriteToSubNodeContent(@"summary", yOperation.DocumentationElement, opXmlDoc, new NameValueCollection());

      // Return-Value-Attribute holen
      object[] attributes = operationMethod.ReturnParameter.GetCustomAttributes(typeof(WsdlParamDescriptionAttribute), false);
      // The returns node is written only when the return value carries a
      // WsdlParamDescriptionAttribute.
      if (attributes.Length > 0)
      {
        DescriptionText parDesc = ExtractDescriptionFromAttributes(attributes);
        // wsdl:operation/wsdl:documentation/prg2wsdl:returns
        parDesc.WriteToSubNodeContent(@"returns", yOperation.DocumentationElement, opXmlDoc, new NameValueCollection());
      }

      // Für jeden Parameter:
      ParameterInfo[] parInfos = operationMethod.GetParameters();
      // Keys are upper-cased, trimmed parameter names, so the lookup by wrapper element name
      // further down ignores case: parameter "orderId" matches element "OrderId".
      HashtableEx<string, DescriptionText> textsByParameter = new HashtableEx<string, DescriptionText>();
      for (int i = 0; i < parInfos.Length; ++i)
      {
        // Ziel: wsdl:operation/wsdl:documentation/prg2wsdl:param[@name==parName]

        attributes = parInfos[i].GetCustomAttributes(typeof(WsdlParamDescriptionAttribute), false);
        if (attributes.Length > 0)
        {
          DescriptionText parDesc = ExtractDescriptionFromAttributes(attributes);
          // Position des Attributs parInfos[i].Position
          // Name des Attributs: parInfos[i].Name
          NameValueCollection args = new NameValueCollection();
          // The name attribute ties each param node to its method parameter.
          args[@"name"] = parInfos[i].Name;
          // wsdl:operation/wsdl:documentation/prg2wsdl:param[@name==parName]
          parDesc.WriteToSubNodeContent(@"param", yOperation.DocumentationElement, opXmlDoc, args);

          string parameterName = parInfos[i].Name.ToUpper().Trim();
          textsByParameter[parameterName] = parDesc;
        }
      }

      // Every XSD step below needs the schema exporter taken from the exporter state.
      if (_xsdExporter != null)
      {
        // Parameter-Beschreibungen nachtragen
        foreach (MessageDescription msgDesc in yOperationDescription.Messages)
        {
          // Only input messages are used, because their wrapper sequence holds one element per
          // method parameter.
          if (msgDesc.Direction == MessageDirection.Input)
          {
            XmlQualifiedName wrapperName = new XmlQualifiedName(msgDesc.Body.WrapperName, msgDesc.Body.WrapperNamespace);

            if (_xsdExporter != null)
            {
              if (_xsdExporter.Schemas != null)
              {
                XmlSchemaElement wrapperElement = _xsdExporter.Schemas.GlobalElements[wrapperName] as XmlSchemaElement;
                if (wrapperElement != null)
                {
                  if (wrapperElement.ElementSchemaType != null)
                  {
                    XmlSchemaComplexType xsComplexType = wrapperElement.ElementSchemaType as XmlSchemaComplexType;
                    if (xsComplexType != null)
                    {
                      XmlSchemaSequence xsSequence = xsComplexType.Particle as XmlSchemaSequence;
                      if (xsSequence != null)
                      {
                        foreach (XmlSchemaObject smpObj in xsSequence.Items)
                        {
                          XmlSchemaElement element = smpObj as XmlSchemaElement;
                          if (element != null)
                          {
                            // A null result means that parameter had no description, so its
                            // element stays unchanged.
                            DescriptionText text = textsByParameter[element.Name.ToUpper().Trim()];
                            if (text != null)
                            {
                              AddAnnotation(element, text);
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        } // foreach(MessageDescription msgDesc in opDesc.Messages)

        // Alle MessaeBodies Parts durchforsten (auch mit Rekursion)
        foreach (MessageDescription msgDesc in yOperationDescription.Messages)
        {
          // The return value is added to the body parts so that its type is annotated too.
          List<MessagePartDescription> bodyParts = new List<MessagePartDescription>(msgDesc.Body.Parts);
          if (msgDesc.Body.ReturnValue != null)
            bodyParts.Add(msgDesc.Body.ReturnValue);
          foreach (MessagePartDescription mpd in bodyParts)
          {
            // Each part starts with an empty path; the shared state still prevents repeated visits
            // across parts and operations.
            AddAnnotationForType(mpd.Type, yState, new Type[] { });
          }
        }
      }
    }

    /// <summary>
    /// Nothing is written at endpoint level; all work happens in ExportContract.
    /// </summary>
    public void ExportEndpoint(WsdlExporter yExporter, WsdlEndpointConversionContext yContext)
    {
    }
    public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }
    public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
    }
    public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
    {
      // Recording the contract makes any later ExportContract call on this instance export the
      // whole contract.
      this._appliedToContractDescription = contractDescription;
    }
    public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
    {
    }
    public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
    {
    }
    public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
    {
    }
    public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
    {
      // Used by ExportContract only when no contract was recorded on this instance.
      this._appliedToOperationDescription = operationDescription;
    }
    public void Validate(OperationDescription operationDescription)
    {
    }
  }

  /// <summary>
  /// Separate type so ExportOperationDescription can find parameter and return descriptions by
  /// type; AllowMultiple keeps its default of false, so each parameter or return value holds at
  /// most one.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter)]
  public class WsdlParamDescriptionAttribute : WsdlDocumentationAttribute
  {
    public WsdlParamDescriptionAttribute()
      : base()
    {
    }
    public WsdlParamDescriptionAttribute(string yDescription)
      : base(yDescription)
    {
    }
  }
}
