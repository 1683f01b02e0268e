using System;
using System.Text;
using System.Collections.Generic;
using System.Web;

namespace CALNETEC.Common.MarkupLanguage
{
	#region MLNode

	/// <summary>
	/// Basisklasse MLNode
	/// </summary>
	[Serializable]
	public abstract class MLNode : System.IDisposable
	{
		#region Statisch

		/// <summary>
		/// Erstellt aus einem ML-Text das ML-Document.
		/// </summary>
		/// <param name="yMLText">ML-Document</param>
		/// <returns></returns>
		public static MLDocument Parse(string yMLText)
		{
			// Single pass over the characters. blnOpenTag is set inside "<...>", blnNameMode while
			// reading the tag name, blnTagNameMode while reading attribute names, and the quote
			// flags inside an attribute value. A null text throws at Length. An empty text gives a
			// document with no children.
			MLDocument mlDocument = new MLDocument();
			int i = 0;
			int count = yMLText.Length;
			char chr;
			MLNode mlnCurrent = null;
			MLAttribute mlAttr = null;
			bool blnOpenTag = false;
			bool blnNameMode = false;
			bool blnTagNameMode = false;
			bool blnDoubleQuote = false;
			bool blnTicShortQuote = false;
			bool blnUnquotedValue = false;
			bool blCDATASection = false;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Alle Zeichen durchgehen
			for (; i < count; i++)
			{
				// Aktuelles Zeichen
				chr = yMLText[i];

				// Outside a CDATA section, every '<' starts a new element, wherever it occurs in
				// the text.
				if (chr == '<' && !blCDATASection)
				{
					//Wenn einem Tag ein Inhaltstext (Literal) voran geht, wird dieser verarbeitet.
					if (mlnCurrent != null)
					{
						// The text collected before the tag is always added, even when empty, so
						// each tag is preceded by a literal node.
						MLLiteral mlLiteral = new MLLiteral(sb.ToString(), mlnCurrent, mlDocument);
						mlnCurrent.ChildNodes.Add(mlLiteral);
					}
					else
					{
						MLLiteral mlLiteral = new MLLiteral(sb.ToString(), mlDocument, mlDocument);
						mlDocument.ChildNodes.Add(mlLiteral);

					}
					sb.Clear();
					// Oeffnungstag + NameMode
					blnOpenTag = true;
					blnNameMode = true;
					// Neues MLElement erstellen
					if (mlnCurrent != null)
					{
						// The new element becomes the current node, so following content nests
						// inside it until HandleRechainEndNodes moves back up. End tags are
						// created this way too and are removed there.
						MLElement mlNew = new MLElement(mlnCurrent, mlDocument);
						mlnCurrent.ChildNodes.Add(mlNew);
						mlnCurrent = mlNew;
					}
					else
					{
						MLElement mlNew = new MLElement(mlDocument, mlDocument);
						mlDocument.ChildNodes.Add(mlNew);
						mlnCurrent = mlNew;
					}
				}
				else
				{
					if (blnOpenTag)
					{
						// <TagNamensModus?
						if (blnNameMode)
						{
							// Bestimmung ob Tag CData-Section
							if (blCDATASection)
							{
								sb.Append(chr);
								if (chr == '>' && sb.ToString().EndsWith("]]>")) // Schluss der CDATA
								{
									// The buffer holds "![CDATA[" (8 characters), the content and
									// "]]>" (3 characters). For example, "![CDATA[ab]]>" leaves
									// "ab".
									sb.Remove(0, 8);
									sb.Remove(sb.Length - 3, 3);
									string strContent = sb.ToString();
									MLNode mlparent = null;
									if (mlnCurrent != null)
									{
										// The placeholder element created at '<' is removed and
										// disposed. The CDATA section goes to its parent, which
										// becomes current again.
										mlparent = mlnCurrent.Parent;
										if (mlparent != null)
											mlparent.ChildNodes.Remove(mlnCurrent);
										mlnCurrent.Dispose();
										mlnCurrent = mlparent;
									}
									if (mlparent == null)
										mlparent = mlDocument;
									MLCDATASection mlCDATA = new MLCDATASection(strContent, mlparent, mlDocument);
									mlparent.ChildNodes.Add(mlCDATA);
									sb.Clear();
									blCDATASection = false;
									blnNameMode = false;
									blnOpenTag = false;
								}
							}
							else
							{
								// Whitespace ends the tag name only once some name text exists, so
								// whitespace right after '<' is ignored.
								if (char.IsWhiteSpace(chr) && sb.ToString().Trim().Length > 0)
								{
									blnNameMode = false;
									mlnCurrent.TagName = sb.ToString().Trim();
									sb.Clear();
									blnTagNameMode = true;
								}
								else
								{
									if (chr == '>')
									{
										blnNameMode = false;
										blnOpenTag = false;
										mlnCurrent.TagName = sb.ToString().Trim();
										// A slash glued to the name, as in "br/", marks a self-closing tag.
										if (mlnCurrent.TagName.Length > 1 && mlnCurrent.TagName.EndsWith("/"))
											mlnCurrent.TagName = mlnCurrent.TagName.Substring(0, mlnCurrent.TagName.Length - 1);
										sb.Clear();
										// This covers a tag closed right after its name, including
										// an end tag such as "/div".
										HandleRechainEndNodes(ref mlnCurrent);
									}
									else
									{
										sb.Append(chr);
										// CDATA is recognized only when the whole name buffer is
										// exactly "![CDATA[".
										if (chr == '[' && sb.ToString() == "![CDATA[") // Anfang der CDATA
										{
											blCDATASection = true;
										}
									}
								}
							}
						}
						else
						{
							if (chr == '>')
							{
								// Tag ist beendet
								blnOpenTag = false;
								// Text left at '>' becomes a valueless attribute name. It may hold
								// several words or a trailing "/", which RefineAttributes splits
								// and handles.
								if (sb.Length > 0)
								{
									// letzten Attributnamen/wert endlich abschliessen
									if (mlnCurrent != null)
									{
										mlAttr = new MLAttribute(mlnCurrent, mlDocument);
										mlnCurrent.Attributes.Add(mlAttr);
									}
									else
									{
										mlAttr = new MLAttribute(mlDocument, mlDocument);
										mlDocument.Attributes.Add(mlAttr);
									}
									// letzten Attributnamen endlich abschliessen
									mlAttr.TagName = sb.ToString().Trim();
								}
								sb.Clear();
								// Element abschliessen
								HandleRechainEndNodes(ref mlnCurrent);
							}
							else
							{
								if (blnTagNameMode)
								{
									// '=' ends the attribute name. The attribute is created now
									// and only gets a value if a quoted value follows.
									if (chr == '=')
									{
										// Tagname Ende -> Beginn Attributwert
										blnTagNameMode = false;
										if (mlnCurrent != null)
										{
											mlAttr = new MLAttribute(mlnCurrent, mlDocument);
											mlnCurrent.Attributes.Add(mlAttr);
										}
										else
										{
											mlAttr = new MLAttribute(mlDocument, mlDocument);
											mlDocument.Attributes.Add(mlAttr);
										}
										mlAttr.TagName = sb.ToString().Trim();
										sb.Clear();
										blnUnquotedValue = false;
									}
									else
									{
										// Spaces are kept, so several names in a row share one
										// buffer until RefineAttributes splits them.
										sb.Append(chr);
									}
								}
								else
								{
									// Ist der Wert eines Attributes in ""
									if (blnDoubleQuote)
									{
										if (chr == '"')
										{
											// Ende eines Attributwertes
											blnDoubleQuote = false;
											blnTagNameMode = true;
											if (mlAttr != null)
											{
												// Entities in the value are decoded, e.g. "&amp;"
												// becomes "&".
												mlAttr.Value = System.Web.HttpUtility.HtmlDecode(sb.ToString());
											}
											sb.Clear();
											// Clearing the attribute keeps a later quoted value
											// from overwriting this one.
											mlAttr = null;
										}
										else
										{
											sb.Append(chr);
										}
									}
									else
									{
										// Ist der Wert eines Attributes in ''
										if (blnTicShortQuote)
										{
											if (chr == '\'')
											{
												// Ende eines Attributwertes
												blnTicShortQuote = false;
												blnTagNameMode = true;
												if (mlAttr != null)
												{
													mlAttr.Value = System.Web.HttpUtility.HtmlDecode(sb.ToString());
												}
												sb.Clear();
												mlAttr = null;
											}
											else
											{
												sb.Append(chr);
											}
										}
										else
										{
											if (chr == '"')
											{
												// Characters between '=' and the opening quote are
												// discarded here, so only quoted values are stored.
												sb.Clear();
												blnDoubleQuote = true;
											}
											else
											{
												if (chr == '\'')
												{
													sb.Clear();
													blnTicShortQuote = true;
												}
												else if (!char.IsWhiteSpace(chr))
												{
													blnUnquotedValue = true;
												}
												else if (blnUnquotedValue)
												{
													// An unquoted value ends at whitespace; the next attribute name follows.
													blnUnquotedValue = false;
													blnTagNameMode = true;
													mlAttr = null;
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// Outside a tag, every character, including '>', is collected as literal
						// text.
						sb.Append(chr);
					}
				}
			}
			// Rest-Buffer abschliessen
			if (sb.Length > 0)
			{
				// When input ends inside a tag, only an unfinished attribute name or quoted value
				// is kept. The element itself stays open, and other unfinished tag text is
				// dropped.
				if (blnOpenTag)
				{
					if (blnTagNameMode)
					{
						// letzten Attributnamen/wert endlich abschliessen
						if (mlnCurrent != null)
						{
							mlAttr = new MLAttribute(mlnCurrent, mlDocument);
							mlnCurrent.Attributes.Add(mlAttr);
						}
						else
						{
							mlAttr = new MLAttribute(mlDocument, mlDocument);
							mlDocument.Attributes.Add(mlAttr);
						}
						// letzten Attributnamen endlich abschliessen
						mlAttr.TagName = sb.ToString().Trim();
						sb.Clear();
						blnTagNameMode = false;
					}
					else
					{
						if (blnDoubleQuote || blnTicShortQuote)
						{
							// Attributwert ist abgeschlossen
							if (mlAttr != null)
							{
								mlAttr.Value = System.Web.HttpUtility.HtmlDecode(sb.ToString());
							}
							sb.Clear();
							blnDoubleQuote = false;
							blnTicShortQuote = false;
						}
					}
				}
				else
				{
					if (mlnCurrent != null)
					{
						MLLiteral mlLiteral = new MLLiteral(sb.ToString(), mlnCurrent, mlDocument);
						mlnCurrent.ChildNodes.Add(mlLiteral);
					}
					else
					{
						MLLiteral mlLiteral = new MLLiteral(sb.ToString(), mlDocument, mlDocument);
						mlDocument.ChildNodes.Add(mlLiteral);
					}
				}
			}
			// Order matters. Attributes are split first because RefineComments rebuilds comment
			// text from the split attribute list, and because the end-tag flag of "/>" elements
			// must be settled before RefineStandaloneTags reads it.
			RefineAttributes(mlDocument);
			RefineStandaloneTags(mlDocument);
			RefineComments(mlDocument);
			return mlDocument;
		}
		/// <summary>
		/// Rechainet Ende-Tag-Elemente wieder zurück.
		/// Für solche Elemente, die im XHTML-Format Ende-Tags haben!
		/// </summary>
		/// <param name="yNode">MLElement</param>
		private static void HandleRechainEndNodes(ref MLNode yNode)
		{
			// yNode is null when the last closed element was top-level, and the next node then
			// attaches to the document. Tags without a leading "/" stay current and open; void
			// ones are flattened later by RefineStandaloneTags.
			if (yNode == null)
				return;
			// Wenn der Tag mit / anfängt, dann ist es ein Ende-Tag
			if (yNode.TagName.StartsWith("/"))
			{
				yNode.TagName = yNode.TagName.Substring(1); // "/" entfernen
				// Eltern-Knoten ermitteln
				MLNode mlparent = yNode.Parent;
				bool fnd = false;
				// Walks up to the nearest ancestor with the same raw, case-sensitive TagName. The
				// document is its own parent, so the walk ends there.
				while (mlparent != null)
				{
					// Element gefunden gefunden?
					if (mlparent.TagName == yNode.TagName)
					{
						fnd = true;
						break;
					}
					// Wenn das Dokumenten-Element erreicht ist,dann mit Schleife stehen bleiben und return
					if (mlparent != mlparent.Parent)
						mlparent = mlparent.Parent;
					else
						mlparent = null;
				}
				// Die aktuelle Node dem DOM entfernen
				if (yNode.Parent != null)
				{
					// The end-tag node itself never stays in the tree.
					yNode.Parent.ChildNodes.Remove(yNode);
				}
				// Wenn es das Eltern-Element gibt
				if (fnd)
				{
					// Schließenie zulassen
					mlparent._endTagExists = true;
					// After closing, the closed element's parent becomes current. Null stands for
					// the document, where the parser attaches nodes through its mlDocument branch.
					if (yNode.Document == mlparent.Parent)
						yNode = null;
					else
						yNode = mlparent.Parent;
				}
				else
				{
					// Without a matching start tag, the end tag's parent becomes current again.
					if (yNode.Document == yNode.Parent)
						yNode = null;
					else
						yNode = yNode.Parent;
				}
			}
		}
		/// <summary>
		/// Teilt einen Tag-Namen in alle Wortbestandteile auf.
		/// </summary>
		/// <param name="yAttributeName"></param>
		private static List<string> SplitAttributeName(string yAttributeName)
		{
			// Splits on whitespace outside double quotes and keeps the quotes, e.g. checked "a b"
			// x gives checked, "a b" and x. Single quotes are not treated as quotes here.
			int i = 0;
			List<string> list = new List<string>();
			StringBuilder sb = new StringBuilder();
			string attr = yAttributeName.Trim();
			bool blQuoted = false;
			for (; i < attr.Length; i++)
			{
				// Aktuelles Zeichen
				char chr = attr[i];
				if (blQuoted)
				{
					sb.Append(chr);
					if (chr == '"')
					{
						blQuoted = false;
					}
				}
				else
				{
					if (chr == '"')
					{
						blQuoted = true;
						sb.Append(chr);
					}
					else
					{
						if (char.IsWhiteSpace(chr))
						{
							if (sb.Length > 0)
								list.Add(sb.ToString());
							sb.Clear();
						}
						else
						{
							sb.Append(chr);
						}
					}
				}
			}
			if (sb.Length > 0)
				list.Add(sb.ToString());
			return list;
		}
		/// <summary>
		/// Reguliert die Attribute
		/// </summary>
		/// <param name="yNode">Knoten</param>
		private static void RefineAttributes(MLNode yNode)
		{
			// An attribute name may hold several words, e.g. "hidden id" with value "a". The last
			// word keeps the value. Each earlier word becomes a valueless attribute inserted
			// before it, giving hidden and id="a".
			for (int i = 0; i < yNode.Attributes.Count; i++)
			{
				MLAttribute attr = yNode.Attributes[i];

				List<string> names = SplitAttributeName(attr.Name);
				if (names.Count > 0)
				{
					attr.TagName = names[names.Count - 1];
					names.RemoveAt(names.Count - 1);
					foreach (string s in names)
					{
						MLAttribute attr_sum = new MLAttribute(attr.Parent, attr.Document);
						attr_sum.TagName = s;
						attr_sum.Value = null;
						yNode.Attributes.Insert(i, attr_sum);
						// Keeps i on the original attribute after each insertion before it.
						i++;
					}
				}
			}
			// Wenn der letzte Attributname / ist, dann muss der Tag ein Endetag sein
			if (yNode.Attributes.Count > 0)
			{
				MLAttribute attr = yNode.Attributes[yNode.Attributes.Count - 1];
				// A self-closing "<br />" leaves "/" as the last attribute name. It is removed and
				// the element is marked as having no end tag.
				if (attr.Name == "/")
				{
					yNode.Attributes.Remove(attr);
					yNode._endTagExists = false;
				}
			}
			// >> Für Rekusion
			foreach (MLNode n in yNode.ChildNodes)
			{
				RefineAttributes(n);
			}
		}
		/// <summary>
		/// Reguliert die Tags, welche Inhalte indent. enthalten
		/// </summary>
		/// <param name="ySuperNode">Knoten</param>
		private static void RefineStandaloneTags(MLNode ySuperNode)
		{
			for (int i = 0; i < ySuperNode.ChildNodes.Count; i++)
			{
				MLElement me = ySuperNode.ChildNodes[i] as MLElement;
				if (me != null)
				{
					// The parser left a void element without an end tag open, so the siblings
					// after it became its children. They are moved back right after it, in order,
					// and reparented. The self-parent check excludes the document.
					if (Array.IndexOf(_voidElements, me.Name) >= 0 && !me.EndTagExists && me.Parent != null && me.Parent != me)
					{
						int incre = i;
						foreach (MLNode n in me.ChildNodes)
						{
							incre++;
							ySuperNode.ChildNodes.Insert(incre, n);
							n.SetReferences(ySuperNode, ySuperNode.Document);
						}
						// Cleared so moved nodes are not listed under both parents.
						me.ChildNodes.Clear();
					}
				}
			}
			// >> Für Rekusion
			foreach (MLNode n in ySuperNode.ChildNodes)
			{
				RefineStandaloneTags(n);
			}
		}
		/// <summary>
		/// Reguliert den Kommentar.
		/// </summary>
		/// <param name="ySuperNode">Nodex</param>
		private static void RefineComments(MLNode ySuperNode)
		{
			for (int i = 0; i < ySuperNode.ChildNodes.Count; i++)
			{
				MLElement me = ySuperNode.ChildNodes[i] as MLElement;
				if (me != null)
				{
					// "<!--abc-->" parses as tag name "!--abc--". "<!-- a b -->" gives the name
					// "!--" with attributes a, b and "--".
					if (me.Name.StartsWith("!--"))
					{
						StringBuilder sbText = new StringBuilder();
						string tagname = "";
						// Drops the leading "!--". A name of exactly "!--" leaves no text.
						if (me.TagName.Length > 3)
						{
							tagname = me.TagName.Substring(3);
						}
						if (tagname != "")
						{
							sbText.Append(tagname);
						}
						foreach (MLAttribute attr in me.Attributes)
						{
							// Skips the closing "--" that was parsed as its own attribute.
							// TrimStart(null) trims whitespace.
							if (attr.OuterML.TrimStart(null) != "--")
							{
								sbText.Append(attr.OuterML);
							}
						}
						string strContent = sbText.ToString();
						// Strips a closing "--" glued to the text, e.g. "abc--" becomes "abc".
						if (strContent.EndsWith("--"))
						{
							strContent = StringHelpers.Left(strContent, strContent.Length - 2);
						}
						MLComment mlComment = new MLComment(strContent, ySuperNode, ySuperNode.Document);
						ySuperNode.ChildNodes.Remove(me);
						// The comment takes the element's place. Its former children follow it, so
						// the loop scans them as well.
						ySuperNode.ChildNodes.Insert(i, mlComment);
						if (me.ChildNodes.Count > 0)
						{
							int incre = i + 1;
							foreach (MLNode n in me.ChildNodes)
							{
								ySuperNode.ChildNodes.Insert(incre, n);
								n.SetReferences(ySuperNode, ySuperNode.Document);
								incre++;
							}
						}
						// Clearing before Dispose matters: Dispose disposes every child, which
						// would empty the nodes just moved.
						me.ChildNodes.Clear();
						me.Dispose();
					}
				}
			}
			// >> Für Rekusion
			foreach (MLNode n in ySuperNode.ChildNodes)
			{
				RefineComments(n);
			}
		}
		#endregion

		/// <summary>
		/// Pfadanalyse-Struktur
		/// </summary>
		class XPathNaviPath : System.IDisposable
		{
			/// <summary>
			/// One step of a parsed path. Steps form a chain through ParentPath and SubNodePath.
			/// Matching starts at the last step and checks each earlier step against the node's
			/// immediate parent.
			/// </summary>
			bool _nodeIsRoot;
			bool _nodeIsCurrentNode;
			bool _nodeIsElement;
			bool _nodeIsAttribute;
			XPathNaviPath _parentPath;
			XPathNaviPath _subNodePath;
			XPathNaviPath _attributePath;
			StringBuilder _sbNodeName = new StringBuilder();
			StringBuilder _sbPredicate = new StringBuilder();
			/// <summary>
			/// Pfadanalyse-Struktur
			/// </summary>
			/// <param name="yParent"></param>
			public XPathNaviPath(XPathNaviPath yParent)
			{
				this._parentPath = yParent;
			}
			/// <summary>
			/// v-Destruktor
			/// </summary>
			~XPathNaviPath()
			{
				this.Dispose(false);
			}
			/// <summary>
			/// Disposing breaks the links and disposes the following steps down the chain.
			/// </summary>
			protected virtual void Dispose(bool yInDispose)
			{
				this._parentPath = null;
				if (this._subNodePath != null)
					this._subNodePath.Dispose();
				this._subNodePath = null;
			}
			/// <summary>
			/// Objekt freigeben
			/// </summary>
			public void Dispose()
			{
				this.Dispose(true);
			}
			/// <summary>
			/// Ges. Node-Namen
			/// </summary>
			public string NodeName
			{
				get { return this._sbNodeName.ToString(); }
			}
			/// <summary>
			/// Ges./Set. Übergeordneter Pfad
			/// </summary>
			public XPathNaviPath ParentPath
			{
				get { return this._parentPath; }
				set { this._parentPath = value; }
			}
			/// <summary>
			/// Ges./Set. Untergeordneter Pfad
			/// </summary>
			public XPathNaviPath SubNodePath
			{
				get { return this._subNodePath; }
				set { this._subNodePath = value; }
			}
			/// <summary>
			/// Ges./Set. Attribut-Pfad
			/// </summary>
			public XPathNaviPath AttributePath
			{
				get { return this._attributePath; }
				set { this._attributePath = value; }
			}
			/// <summary>
			/// Ges./Set. !Wird noch nicht genutzt
			/// </summary>
			public bool NodeIsElement
			{
				get { return this._nodeIsElement; }
				set { this._nodeIsElement = value; }
			}
			/// <summary>
			/// Ges./Set. Result-Node ist Attribut
			/// </summary>
			public bool NodeIsAttribute
			{
				get { return this._nodeIsAttribute; }
				set { this._nodeIsAttribute = value; }
			}
			/// <summary>
			/// Ges./Set. Node liegt direkt unter dem Dokument
			/// </summary>
			public bool NodeIsRoot
			{
				get { return this._nodeIsRoot; }
				set { this._nodeIsRoot = value; }
			}
			/// <summary>
			/// Ges./Set. Node ist der aktuelle Knoten
			/// </summary>
			public bool NodeIsCurrentNode
			{
				get { return this._nodeIsCurrentNode; }
				set { this._nodeIsCurrentNode = value; }
			}
			/// <summary>
			/// Ges. InPredicate
			/// </summary>
			public string Predicate
			{
				get { return this._sbPredicate.ToString(); }
			}
			/// <summary>
			/// Ges. LastPath
			/// </summary>
			public XPathNaviPath LastPath
			{
				get
				{
					// The deepest step, where matching starts.
					if (this._subNodePath != null)
						return this._subNodePath.LastPath;
					return this;
				}
			}
			#region XPathNaviPath-Methoden
			/// <summary>
			/// Hinzufügen Buchstaben.
			/// </summary>
			/// <param name="yChar">Zeichen</param>
			/// <param name="yInPredicate">InPredicate</param>
			public void AppendChar(char yChar, bool yInPredicate)
			{
				if (yInPredicate)
				{
					this._sbPredicate.Append(yChar);
				}
				else
				{
					this._sbNodeName.Append(yChar);
				}
			}
			/// <summary>
			/// Lookups
			/// </summary>
			/// <param name="yCurrentNode"></param>
			/// <returns></returns>
			public List<MLNode> SelectNodes(MLNode yCurrentNode)
			{
				List<MLNode> list = new List<MLNode>();
				this.InternSelectNodes(list, yCurrentNode, yCurrentNode);
				return list;
			}
			/// <summary>
			/// Visits yNode and all its descendants through ChildNodes, depth first in document
			/// order.
			/// </summary>
			private void InternSelectNodes(List<MLNode> yListToFill, MLNode yNode, MLNode yCurrentNode)
			{
				if (this.NodePasstZuFilter(yNode, yCurrentNode))
				{
					yListToFill.Add(yNode);
				}
				foreach (MLNode child in yNode.ChildNodes)
				{
					this.InternSelectNodes(yListToFill, child, yCurrentNode);
				}
				if (this.NodeIsAttribute)
				{
					foreach (MLAttribute attr in yNode.Attributes)
					{
						this.InternSelectNodes(yListToFill, attr, yCurrentNode);
					}
				}
			}
			private bool NodePasstZuFilter(MLNode yNode, MLNode yCurrentNode)
			{
				if (this.NodeIsAttribute && !(yNode is MLAttribute))
					return false;
				if (this.NodeIsElement && !(yNode is MLElement))
					return false;
				// "*" matches any name. Otherwise TagName must match exactly, case included.
				if (this.NodeName != "*" && yNode.TagName != this.NodeName)
					return false;
				// Set by a leading "/": the node must sit directly under the document.
				if (this.NodeIsRoot && yNode.Parent != yNode.Document)
					return false;
				// Set by a leading "//": the node must be the one SelectNodes was called on.
				if (this.NodeIsCurrentNode && yNode != yCurrentNode)
					return false;
				// Each earlier step must match the immediate parent, so no levels are skipped.
				if (this.ParentPath != null && !this.ParentPath.NodePasstZuFilter(yNode.Parent, yCurrentNode))
					return false;
				if (!this.PasstZuPredicate(yNode))
					return false;
				return true;
			}
			/// <summary>
			/// Checks conditions of the form @name or @name=value; other conditions are not evaluated.
			/// </summary>
			private bool PasstZuPredicate(MLNode yNode)
			{
				string pred = this.Predicate.Trim();
				if (pred.Length == 0 || !pred.StartsWith("@"))
					return true;
				int pos = pred.IndexOf('=');
				string name = (pos < 0 ? pred.Substring(1) : pred.Substring(1, pos - 1)).Trim();
				foreach (MLAttribute attr in yNode.Attributes)
				{
					if (attr.TagName == name)
						return pos < 0 || (attr.Value ?? "") == pred.Substring(pos + 1).Trim();
				}
				return false;
			}
			/// <summary>
			/// Erstellt Navi-Pfad
			/// </summary>
			/// <param name="yXPath"></param>
			/// <returns></returns>
			public static XPathNaviPath ParseXPath(string yXPath)
			{
				// "/html/body" gives a head step "html" marked as root and a sub step "body".
				// Selection then returns body nodes whose parent is an html node directly under
				// the document.
				bool IsRoot = false;
				bool IsCurrent = false;
				bool HasFilter = true;

				string strSearchText = yXPath;
				if (strSearchText.StartsWith("//"))
				{
					IsCurrent = true;
					HasFilter = false;
					strSearchText = strSearchText.Substring(2);
				}
				else
					if (strSearchText.StartsWith("/"))
				{
					IsRoot = true;
					HasFilter = false;
					strSearchText = strSearchText.Substring(1);
				}
				XPathNaviPath PathHead = new XPathNaviPath(null);
				XPathNaviPath Path = PathHead;
				if (!HasFilter)
				{
					PathHead.NodeIsCurrentNode = IsCurrent;
					PathHead.NodeIsRoot = IsRoot;
				}
				int i = 0;
				bool InDoubleQuote = false;
				bool InTicShortQuote = false;
				bool InPredicate = false;
				for (; i < strSearchText.Length; i++)
				{
					char chr = strSearchText[i];
					// Quote characters are removed. Everything inside them, even '/' or '[', is
					// taken literally.
					if (InDoubleQuote)
					{
						if (chr == '"')
							InDoubleQuote = false;
						else
							Path.AppendChar(chr, InPredicate);
					}
					else
					{
						if (InTicShortQuote)
						{
							if (chr == '\'')
								InTicShortQuote = false;
							else
								Path.AppendChar(chr, InPredicate);
						}
						else
						{
							if (chr == '"')
								InDoubleQuote = true;
							else
							{
								if (chr == '\'')
									InTicShortQuote = true;
								else
								{
									if (chr == '[')
										InPredicate = true;
									else
									{
										if (chr == ']' & InPredicate)
											InPredicate = false;
										else
										{
											if (chr == '/' && !InPredicate)
											{
												// Outside brackets, '/' starts the next step.
												XPathNaviPath ForNode = new XPathNaviPath(Path);
												Path.SubNodePath = ForNode;
												Path = ForNode;
											}
											else
											{
												if (chr == '@' && !InPredicate)
												{
													// '@' only sets the attribute flag and is not part
													// of the name.
													Path.NodeIsAttribute = true;
												}
												else
												{
													Path.AppendChar(chr, InPredicate);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				return PathHead;
			}
			#endregion
		}

		/// <summary>
		/// These are compared against MLElement.Name, so entries are lower case. "!--" and
		/// "!doctype" are treated like void elements.
		/// </summary>
		static string[] _voidElements = new string[] { "meta", "br", "link", "!--", "!doctype", "area", "base", "col", "command", "embed", "hr", "img", "input", "keygen", "param", "source", "track", "wbr" };

		/// <summary>
		/// Text extraction ends a line after these elements.
		/// </summary>
		static string[] _absatzTags = new string[] { "p", "h1", "h2", "h3", "h4", "h5", "li", "ul", "ol" };


		MLNodeTyp _nodeTyp;
		MLDocument _document;
		MLNode _parent;
		string _tagName = "";
		MLAttributeCollection _attributes;
		bool _endTagExists;
		List<MLNode> _childNodes = new List<MLNode>();
		/// <summary>
		/// MLKnoten
		/// </summary>
		protected MLNode()
			: this(MLNodeTyp.Undefiniert, null, null)
		{
		}
		/// <summary>
		/// MLKnoten
		/// </summary>
		protected MLNode(MLNodeTyp yTyp, MLNode yParent, MLDocument yDocument)
		{
			// Parent and document may be null here. Derived constructors and SetReferences set
			// them.
			this._nodeTyp = yTyp;
			this.SetReferences(yParent, yDocument);
			this._attributes = new MLAttributeCollection(this);
		}
		/// <summary>
		/// v-Destruktor
		/// </summary>
		~MLNode()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// Disposes attributes and all descendants and nulls both collections, so a disposed node's
		/// ChildNodes and Attributes are null. Children that must survive have to be detached
		/// before disposing.
		/// </summary>
		protected virtual void Dispose(bool yInDispose)
		{
			if (this._attributes != null)
			{
				this._attributes.Dispose();
				this._attributes = null;
			}
			if (this._childNodes != null)
			{
				foreach (MLNode node in this._childNodes)
				{
					node.Dispose();
				}
				this._childNodes.Clear();
				this._childNodes = null;
			}
			this._parent = null;
			this._document = null;
		}
		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}
		#region Properties

		/// <summary>
		/// Ges. NodeTyp
		/// </summary>
		public MLNodeTyp NodeTyp
		{
			get { return this._nodeTyp; }
		}
		/// <summary>
		/// Ges. OuterML
		/// </summary>
		public virtual string OuterML
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.AppendFormat("<{0}", this.TagName);
				foreach (MLAttribute mla in this._attributes)
				{
					sb.Append(mla.OuterML);
				}
				// EndTagExists is not consulted. Any node without children renders self-closed,
				// e.g. "<br/>", and one with a literal "x" renders "<p>x</p>".
				if (this._childNodes.Count <= 0)
				{
					sb.Append("/>");
				}
				else
				{
					sb.Append(">");
					sb.Append(this.InnerText);
					sb.AppendFormat("</{0}>", this.TagName);
				}
				return sb.ToString();
			}
		}
		/// <summary>
		/// Ges. InnerML
		/// </summary>
		public virtual string InnerText
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (MLNode n in this._childNodes)
				{
					sb.Append(n.OuterML);
				}
				return sb.ToString();
			}
		}
		public virtual string Value
		{
			// Base nodes carry no value, and the setter ignores input.
			get { return null; }
			set { }
		}
		/// <summary>
		/// Ges. Dokument
		/// </summary>
		public MLDocument Document
		{
			get { return this._document; }
		}
		/// <summary>
		/// Ges. Eltern
		/// </summary>
		public MLNode Parent
		{
			get { return this._parent; }
		}
		/// <summary>
		/// Ges./Set. Name-Tag.
		/// </summary>
		public virtual string TagName
		{
			get { return this._tagName; }
			set { this._tagName = value; }
		}
		/// <summary>
		/// Ges.Attribute-Collection
		/// </summary>
		public MLAttributeCollection Attributes
		{
			get { return this._attributes; }
		}
		/// <summary>
		/// Ges. Childs
		/// </summary>
		public List<MLNode> ChildNodes
		{
			get { return this._childNodes; }
		}
		/// <summary>
		/// Ges. EndTagExists
		/// </summary>
		public bool EndTagExists
		{
			get { return this._endTagExists; }
		}
		#endregion

		/// <summary>
		/// Only sets the fields. Moving a node between ChildNodes lists is up to the caller.
		/// </summary>
		protected void SetReferences(MLNode yParent, MLDocument yDocument)
		{
			this._document = yDocument;

			this._parent = yParent;
		}
		/// <summary>
		/// Lookup Alle Elemente des Namens.
		/// </summary>
		/// <param name="yName">Element-Name</param>
		/// <returns></returns>
		public List<MLElement> LookupElements(string yName)
		{
			return this.LookupElements(yName, new HashtableEx<string, string>());
		}
		/// <summary>
		/// Lookup Alle Elemente des Namens.
		/// </summary>
		/// <param name="yName">Element-Name</param>
		/// <param name="yNeededAttributes">Zu beachtende Attribute</param> 
		/// <returns></returns>
		public List<MLElement> LookupElements(string yName, HashtableEx<string, string> yNeededAttributes)
		{
			List<MLElement> list = new List<MLElement>();
			this.InternLookupElements(list, yName, yNeededAttributes);
			return list;
		}
		private void InternLookupElements(List<MLElement> yListToFill, string yName, HashtableEx<string, string> yNeededAttributes)
		{
			// ** Wenn mein Name passt
			MLElement me = this as MLElement;
			// Name is lower case, so yName must be lower case to match.
			if (me != null && me.Name == yName)
			{
				/// Prüfung der relevanten Attribute - alle müssen gefunden und weren!
				bool alle_attr_gefunden = true;
				foreach (string atr_name in yNeededAttributes.Keys)
				{
					// A value may list alternatives split by '|'. "a|b" matches an attribute value
					// of "a" or "b" after trimming that value. Only the whole string is trimmed,
					// not each alternative. A null required value throws at Split, and a found
					// attribute with a null value counts as empty.
					string atr_wert = yNeededAttributes[atr_name];
					if (atr_wert != null)
						atr_wert = atr_wert.Trim();
					string[] atr_werte = atr_wert.Split('|');
					{
						/// Attribut werden suchen
						MLAttribute attr_found = null;
						foreach (MLAttribute attr in me.Attributes)
						{
							if (attr.Name == atr_name)
							{
								attr_found = attr;
								break;
							}
						}
						if (attr_found == null)
						{
							/// Nicht gefunden -> Fehler
							alle_attr_gefunden = false;
							// One missing attribute settles the result. A wrong value clears the
							// flag, but checking continues.
							break;
						}
						else
						{
							/// Wenn einer der Werte gefunden wurde, dann ist es ok!
							bool is_correct_wert = false;
							foreach (string wert_search in atr_werte)
							{
								if ((attr_found.Value ?? "").Trim() == wert_search)
								{
									is_correct_wert = true;
									break;
								}
							}
							/// Wenn kein Wert gefunden wurde -> Fehler
							if (!is_correct_wert)
								alle_attr_gefunden = false;
						}
					}
				}
				if (alle_attr_gefunden)
				{
					yListToFill.Add(me);
				}
			}
			// >> Für Rekusion
			{
				// Descent continues below a match, so nested matches are returned too, outer
				// before inner.
				foreach (MLNode n in this.ChildNodes)
				{
					n.InternLookupElements(yListToFill, yName, yNeededAttributes);
				}
			}
		}
		/// <summary>
		/// Scrapt den HTMLText in den Plainstream.
		/// </summary>
		public string ExtractHTMLText()
		{
			StringBuilder sb = new StringBuilder();
			this.InternExtractHTMLText(sb);
			return sb.ToString();
		}
		private void InternExtractHTMLTextChilds(StringBuilder ySB)
		{
			foreach (MLNode n in this.ChildNodes)
			{
				n.InternExtractHTMLText(ySB);
			}
		}
		private void InternExtractHTMLText(StringBuilder ySB)
		{
			// Attribute werden wegen PDF3-ExtractText-Methode nicht gebraucht -> Kommentar überspringen
			if (this.NodeTyp != MLNodeTyp.Kommentar && this.NodeTyp != MLNodeTyp.Attribut)
			{
				MLLiteral mlLiteral = this as MLLiteral;
				if (mlLiteral != null)
				{
					StringBuilder sb = new StringBuilder();
					// Lines are trimmed and joined by single spaces before decoding, e.g. "
					// Hello\n   World " becomes "Hello World". Whitespace produced by decoding,
					// such as from "&nbsp;", is not trimmed.
					foreach (string strLine in StringHelpers.SplitToLines(mlLiteral.InnerText))
					{
						string ll = strLine.Trim();
						if (!StringHelpers.IsNullOrEmpty(ll))
						{
							if (sb.Length > 0)
								sb.Append(" ");
							sb.Append(ll);
						}
					}
					string strText = sb.ToString();
					if (!StringHelpers.IsNullOrEmptyTrimmed(strText))
					{
						strText = HttpUtility.HtmlDecode(strText);

						// A space is added only when the text so far does not end in whitespace,
						// so nothing is added after a line break.
						if (ySB.Length > 0)
							if (!char.IsWhiteSpace(ySB[ySB.Length - 1]))
								ySB.Append(" ");

						ySB.Append(strText);
					}
				}
				MLElement mlElement = this as MLElement;
				if (mlElement != null)
				{
					this.InternExtractHTMLTextChilds(ySB);
					/// Nur Füge Inner-Text an, wenn es keine Childs gibt, da sonst doppelter Text an den PLainStream angefügt werden würde
					if (this.ChildNodes.Count <= 0 && !StringHelpers.IsNullOrEmptyTrimmed(this.InnerText))
					{
						// For an MLElement without children, InnerText is the HTML-encoded Value,
						// which is appended as it is.
						ySB.Append(this.InnerText);
					}
					// Line breaks come after the element's content.
					if (mlElement.Name == "br")
					{
						ySB.AppendLine();
					}
					else
					{
						if (Array.IndexOf(_absatzTags, mlElement.Name) >= 0)
						{
							ySB.AppendLine();
						}
					}
				}
			}
		}

		/// <summary>
		/// Lookupt nach der Eingabe auch wie im XPath-Format angegeben.
		/// </summary>
		/// <param name="yXPath">Eingabe wie in XPath</param>
		/// <returns></returns>
		public List<MLNode> SelectNodes(string yXPath)
		{
			using (XPathNaviPath path = XPathNaviPath.ParseXPath(yXPath))
			{
				// The result list holds tree nodes only, so disposing the path afterwards leaves
				// it intact.
				return path.LastPath.SelectNodes(this);
			}
		}
	}
	#endregion
}
