/*
 * Models one node of a console tree: it owns its child nodes, a set of named display properties
 * and an action list, and records which kinds of change (dirt flags) it has seen. Changes to the
 * name, short text, image index, properties or children all go through SetDirty, which raises
 * NodeDirty and clears Filled so that the next selection or expansion calls Refresh again.
 * Selection and expansion arrive through the internal NodeIsNow methods, which refresh before they
 * notify. Messages travel between nodes through InternSendInformationBasedMessage, and each node's
 * OnMessageReceived decides in which directions they continue.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Common.Net;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	/// <summary>
	/// The ConsoleNodeBase Class
	/// </summary>
	public class ConsoleNodeBase {
		/// <summary>
		/// Raised by SetDirty and SetDirtySubtract when the flags change while events are on; if
		/// nobody subscribes, SetDirty drops the new flags instead of keeping them.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event ConsoleNodesDirtyDelegate NodeDirty;
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public event ConsoleNodesSelectionDelegate NodeSelected;
		/// <summary>
		/// Asked by CanRename; with several handlers only the last one's answer counts, and with
		/// none the node cannot be renamed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public event ConsoleNodesGetAbility GetRenameAbility;
		private IManagerServiceProvider _services;
		private ConsoleNodeCollection _subNodes;
		private ContentPropertyCollection _properties;
		private ConsoleNodeBase _parentNode;
		private ConsoleNodeActionCollection _actions;
		private ConsoleNodeDirtyTypes _dirtyType;
		/// <summary>
		/// Snapshot that BeginUpdate takes and EndUpdate restores before it applies the collected
		/// dirt.
		/// </summary>
		private ConsoleNodeDirtyTypes _dirtyTypeBeforeChange;
		[NonSerialized]
		private ConsoleNodeAction _defaultAction;
		private Guid _id=Guid.NewGuid();
		private string _shortText=String.Empty;
		private object _tag;
		/// <summary>
		/// Decides whether NodeDirty is raised, and also whether selection and expansion reach
		/// Refresh and NodeSelected.
		/// </summary>
		private bool _raiseEvents=true;
		private string _displayName=String.Empty;
		private int _imageIndex=-1;
		/// <summary>
		/// Lets the very first name assignment skip OnRename.
		/// </summary>
		private bool firstRename=true;
		private string _detailNodesAreaCaption = "Informationen";
		private bool _mergeParentActions = true;
		private bool _read;
		/// <summary>
		/// Properties must exist before DisplayName is set, because the setter writes the Name
		/// property; SetClean runs last, so a new node starts clean whatever that write dirtied. An
		/// empty name creates no Name property and leaves the first-rename bypass for the next
		/// assignment.
		/// </summary>
		public ConsoleNodeBase(string yDisplayName) {
			_properties=new ContentPropertyCollection(this);
			this.DisplayName=yDisplayName;
			_subNodes=new ConsoleNodeCollection(this);
			_actions=new ConsoleNodeActionCollection(this);
			SetClean();
		}
		#region Properties
		public virtual Guid Id{get{return _id;}}
		public virtual string DisplayName{
			get{return _displayName;}
			set{
				if (value!=_displayName) {
					string newNameReallyGoingToUse=value;
					// Only later renames go through OnRename, which may return another name; if it
					// returns the current name, nothing changes and no dirt is set.
					if (!firstRename) {
						newNameReallyGoingToUse=OnRename(value);
					}
					firstRename=false;
					if (newNameReallyGoingToUse!=_displayName) {
						_displayName=newNameReallyGoingToUse;
						SetDirtyInfo();
					}
					// Runs even when OnRename kept the old name, so the Name property always
					// matches _displayName; the property write itself marks NodeInfo dirt through
					// the collection.
					this.Properties["Name"].Value=_displayName; // Setzen
				}
			}
		}
		/// <summary>
		/// SubNodes only get displayed in the tree, not the rightpane
		/// </summary>
		public virtual ConsoleNodeCollection SubNodes{get{return _subNodes;}}
		/// <summary>
		/// ContentNodes (or DetailNodes) are displayed in the rightpane but rnot in the tree
		/// </summary>
		public virtual ConsoleNodeCollection ContentNodes{get{return _subNodes;}}
		public ContentPropertyCollection Properties{get{return _properties;}}
		public string ShortText{
			get{
				// An empty short text falls back to DisplayName; setting it to null makes the
				// getter return null rather than the name.
				if (_shortText!=String.Empty) {
					return _shortText;
				} else {
					return this.DisplayName;
				}
			}
			set{
				SetDirtyInfo();
				_shortText=value;
			}
		}

		public bool RaiseDirtyEvents{get{return _raiseEvents;} set{_raiseEvents=value;}}
		public ConsoleNodeBase ParentNode{get{return _parentNode;}}
		/// <summary>
		/// Gets the Actionlist
		/// </summary>
		public ConsoleNodeActionCollection Actions{get{return _actions;}}
			
		/// <summary>
		/// a Defaultaction chueser, cno parameter
		/// </summary>
		public ConsoleNodeAction DefaultAction{
			get{return _defaultAction;}
			set{_defaultAction=value;}
		}
		public int ImageIndex{
			get{return _imageIndex;}
			set{
				SetDirtyInfo();
				_imageIndex=value;
			}
		}
		/// <summary>
		/// Just for using in the console
		/// </summary>
		public object Tag{
			get{return _tag;}
			set{_tag=value;}
		}
		/// <summary>
		/// Gibt an, ob dieses Element umbenannt werden kann
		/// </summary>
		public virtual bool CanRename{
			get{
				bool result=false;
				if (GetRenameAbility!=null) {
					result=GetRenameAbility(this,new ConsoleNodesArgs(new ConsoleNodeBase[]{this}));
				}
				return result;
			}
		}
		public ConsoleNodeDirtyTypes DirtyType{get{return _dirtyType;}}
		public bool IsRootNode{get{return _parentNode==null;}}
		#endregion
		#region Dirt
		/// <summary>
		/// Collects dirt silently until EndUpdate. Calls do not nest: a second BeginUpdate
		/// overwrites the snapshot.
		/// </summary>
		public void BeginUpdate() {
			_raiseEvents=false;
			_dirtyTypeBeforeChange=DirtyType;
		}
		/// <summary>
		/// Restores the snapshot and reapplies everything gathered as one SetDirty, so at most one
		/// NodeDirty fires. Example: the snapshot is Clean and NodeInfo was added during the
		/// update, so SetDirty(NodeInfo) sees a change and raises once. Because SetDirty only ORs,
		/// flags in the snapshot survive even if they were subtracted during the update.
		/// </summary>
		public void EndUpdate() {
			ConsoleNodeDirtyTypes tempDirtyType=_dirtyType;
			_dirtyType=_dirtyTypeBeforeChange;
			_raiseEvents=true;
			SetDirty(tempDirtyType);
		}
		public void SetDirty(ConsoleNodeDirtyTypes yDirtyType) {
			ConsoleNodeDirtyTypes formerDirt=_dirtyType;
			_dirtyType=_dirtyType|yDirtyType;
			// With events off, the new flags stay and Filled is left alone; with events on, a
			// change also clears Filled.
			if (_raiseEvents && this._dirtyType!=formerDirt) {
				Filled=false;
				if (NodeDirty!=null) {
					ConsoleNodesDirtyArgs e=new ConsoleNodesDirtyArgs(_dirtyType,this);
					NodeDirty(this,e);
				} else {
					// Without a NodeDirty subscriber the change is undone, so such a node keeps
					// its former dirt.
					_dirtyType=formerDirt;
				}
			}
		}
		/// <summary>
		/// substrahire von den Verschmutzungen
		/// </summary>
		public void SetDirtySubtract(ConsoleNodeDirtyTypes yDirtyType) {
			ConsoleNodeDirtyTypes formerDirt=_dirtyType;
			// By De Morgan, ~(~a | b) equals a & ~b: the given flags are cleared and all others
			// are kept. For example, SubNodes|NodeInfo minus SubNodes leaves NodeInfo. Unlike
			// SetDirty, the result is kept even when nobody subscribes.
			_dirtyType=(ConsoleNodeDirtyTypes)(~(~((int)_dirtyType) | (int)yDirtyType));
			if (_raiseEvents && this._dirtyType!=formerDirt) {
				Filled=false;
				if (NodeDirty!=null) {
					ConsoleNodesDirtyArgs e=new ConsoleNodesDirtyArgs(_dirtyType,this);
					NodeDirty(this,e);
				}
			}
		}
		/// <summary>
		/// Resets the flags without raising an event or touching Filled.
		/// </summary>
		public void SetClean() {
			_dirtyType=ConsoleNodeDirtyTypes.Clean;
		}
		#endregion
		#region Functions
		/// <summary>
		/// Adding through SubNodes sets the new node's parent and marks this node SubNodes-dirty.
		/// </summary>
		public virtual ConsoleNodeBase AddNewSubNode(string yDisplayName) {
			ConsoleNodeBase newNode=new ConsoleNodeBase(yDisplayName);
			this.SubNodes.Add(newNode);
			return newNode;
		}
		/// <summary>
		/// Hook for subclasses: the returned string becomes the name; the first assignment never
		/// reaches here.
		/// </summary>
		public virtual string OnRename(string yNewName) {
			return yNewName;
		}
		#endregion
		#region Dotnet_Interface
		internal void SetDirtySubNodes() {
			SetDirty(ConsoleNodeDirtyTypes.SubNodes);
		}
		internal void SetDirtyInfos() {
			SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
		}
		internal void SetDirtySubtractSubNodes() {
			SetDirtySubtract(ConsoleNodeDirtyTypes.SubNodes);
		}

		/// <summary>
		/// Clears SubNodes dirt on this node and its direct children only; deeper descendants are
		/// not visited.
		/// </summary>
		internal void RecurseSetDirtySubtractSubNodes() {
			SetDirtySubtractSubNodes();
			foreach (object objectToIterate in this.SubNodes) {
				((ConsoleNodeBase)objectToIterate).SetDirtySubtractSubNodes();
			}
		}

		internal void SetDirtySubtractInfo() {
			SetDirtySubtract(ConsoleNodeDirtyTypes.NodeInfo);
		}
		/// <summary>
		/// Refreshes before raising NodeSelected so that handlers see filled content; with
		/// RaiseDirtyEvents off, neither happens.
		/// </summary>
		internal virtual void NodeIsNowSelected(object sender,ConsoleNodesSelectionArgs e) {
			if (_raiseEvents) {
				// Zuerst refreshen, vorher ist der Knoten nicht fertig.
				if (!this.Filled) {
					this.Refresh();
				}
				// dann Event raisen
				if (NodeSelected!=null) {
					NodeSelected(sender,e);
				}
			}
		}
		/// <summary>
		/// Expansion only refreshes and raises no event.
		/// </summary>
		internal virtual void NodeIsNowExpanded(object sender,ConsoleNodesSelectionArgs e) {
			// Der Node ist nun expanded, alle Sub Nodes neu füllen
			// aber nur den Aufgerufenen, weil jeder ja auch expanded wird dann
			if (_raiseEvents && !this.Filled) {
				this.Refresh();
			}
		}
		internal void SetParentNode(ConsoleNodeBase yParentNode) {
			this._parentNode=yParentNode;
		}

		#region Messaging & Multithreading

		/// <summary>
		/// Starts a message with this node as both receiver and sender.
		/// </summary>
		protected void SendInformationBasedMessage(string yStringParameter,object yParameter,MessageFlowDirection yIntendedDirection) {
			InternSendInformationBasedMessage(yStringParameter,yParameter,this,yIntendedDirection);
		}


		/// <summary>
		/// Each node first handles the message itself, and the direction that OnMessageReceived
		/// returns, not the incoming one, decides where it goes next. Each next hop gets this node
		/// as its sender, so the message never bounces back: a child skips its parent, and a parent
		/// skips the child it came from. With all flags set, the message reaches the whole tree
		/// once.
		/// </summary>
		private void InternSendInformationBasedMessage(string yStringParameter,object yParameter,ConsoleNodeBase ySender,MessageFlowDirection yIntendedDirection) {
			DebugLog.WriteLine("Sende nun Message {0}, Richtung {1}...", yStringParameter, yIntendedDirection);
			MessageFlowDirection newIntendedDirection=this.OnMessageReceived(yStringParameter,yParameter, ySender, yIntendedDirection);
			DebugLog.WriteLine("Message an Knoten "+ this.DisplayName + "(mich selbst) geschickt");
			// Done, wir kennen alle und alle kennen uns, brechts mal runter...
			// implemented FlowSubNodes,FlowParent,FlowContentNodes
			ArrayList hasBeenSent=new ArrayList();
			// SubNodes and ContentNodes return the same collection, so hasBeenSent stops a node
			// from receiving the message twice when both flags are set.
			if ((newIntendedDirection&MessageFlowDirection.FlowSubNodes)==MessageFlowDirection.FlowSubNodes) {
				DebugLog.WriteLine("Sende Message nun an Unterknoten...");
				try {
					foreach (ConsoleNodeBase nodeToIterate in this.SubNodes) {
						// Each node has its own try block, which logs and swallows failures so one
						// failing node does not stop its siblings.
						try {	
							// Prüfung für Loops
							if (!hasBeenSent.Contains(nodeToIterate) && nodeToIterate!=ySender) {
								DebugLog.WriteLine("Sende Message nun an Unterknoten {0}...",nodeToIterate.DisplayName);
								nodeToIterate.InternSendInformationBasedMessage(yStringParameter,yParameter,this,newIntendedDirection);
								hasBeenSent.Add(nodeToIterate);
							} else {
								DebugLog.WriteLine("Message wird an Unterknoten {0} nicht geschickt.",nodeToIterate.DisplayName);
							}
						} catch(Exception ex) {
							DebugLog.WriteLine("Fehler:"+(new CALNETEC.Common.Exceptions.ExceptionInfo(ex)).ToString());
						}
					}
				} catch (Exception ex) {
					DebugLog.WriteLine("Fehler:"+(new CALNETEC.Common.Exceptions.ExceptionInfo(ex)).ToString());
				}
				DebugLog.WriteLine("Message an Unterknoten geschickt.");
			}
			if ((newIntendedDirection&MessageFlowDirection.FlowContentNodes)==MessageFlowDirection.FlowContentNodes) {
				DebugLog.WriteLine("Sende Message nun an Contentknoten...");
				try {
					foreach (ConsoleNodeBase nodeToIterate in this.ContentNodes) {
						try {	
							// Prüfung für Loops
							if (!hasBeenSent.Contains(nodeToIterate) && nodeToIterate!=ySender) {
								DebugLog.WriteLine("Sende Message nun an Contentknoten {0}...",nodeToIterate.DisplayName);
								nodeToIterate.InternSendInformationBasedMessage(yStringParameter,yParameter,this,newIntendedDirection);
								hasBeenSent.Add(nodeToIterate);
							} else {
								DebugLog.WriteLine("Message wird an Contentknoten {0} nicht geschickt.",nodeToIterate.DisplayName);
							}
						} catch (Exception ex) {
							DebugLog.WriteLine("Fehler:"+(new CALNETEC.Common.Exceptions.ExceptionInfo(ex)).ToString());
						}
					}
				} catch (Exception ex) {
					DebugLog.WriteLine("Fehler:"+(new CALNETEC.Common.Exceptions.ExceptionInfo(ex)).ToString());
				}
				DebugLog.WriteLine("Message an Contentknoten gesendet.");
			}
			if ((newIntendedDirection&MessageFlowDirection.FlowParent)==MessageFlowDirection.FlowParent) {
				if (this.ParentNode!=ySender && this.ParentNode!=null) {
					DebugLog.WriteLine("Sende Message nun an Parent-Node...");
					try {
						this.ParentNode.InternSendInformationBasedMessage(yStringParameter,yParameter,this,newIntendedDirection);
					} catch(Exception ex) {
						DebugLog.WriteLine("Fehler:"+(new CALNETEC.Common.Exceptions.ExceptionInfo(ex)).ToString());
					}
				} else {
					DebugLog.WriteLine("Sende Message NICHT an Parent-Node, weil von dort kommt sie ja. (oder kein parent)");
				}
			}
		}
		/// <summary>
		/// Hook for subclasses; returning a value with none of the three flags set ends the message
		/// at this node.
		/// </summary>
		protected virtual MessageFlowDirection OnMessageReceived(string yStringParameter,object yParameter, ConsoleNodeBase sender,MessageFlowDirection yOriginalIntendedDirection) {
			return yOriginalIntendedDirection;
		}
		#endregion
		private void SetDirtyInfo() {
			SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
		}
		#endregion
		#region Rendering
		public string DetailNodesAreaCaption {
			get { return _detailNodesAreaCaption; }
			set { _detailNodesAreaCaption = value; }
		}
		#endregion
		#region Services
		/// <summary>
		/// Gibt die Services zurück
		/// </summary>
		public IManagerServiceProvider Services{
			// Walks up the parents until it finds a node with its own provider; a root without one
			// yields null.
			get{
				if (_services==null && ParentNode!=null) {
					return ParentNode.Services;
				} else {
					return _services;
				}
			}
			set{
				_services = value;
			}
		}
		/// <summary>
		/// Gibt an, wie dieser Knoten seine Mutterknoten-Actions bekommt.
		/// </summary>
		public bool MergeParentActions {
			get{
				return _mergeParentActions;
			}
			set{
				_mergeParentActions=value;
			}
		}
		#endregion
		#region generiert den Content beim Aktivieren eines Nodes neu
		/// <summary>
		/// Subclasses rebuild content here; an override that skips the base call leaves Filled
		/// false, so Refresh runs again on every selection.
		/// </summary>
		protected virtual void Refresh() {
			this.Filled=true;
		}
		public bool Filled{
			get {
				return _read;
			}
			set{
				_read=value;
			}
		}
		#endregion
	}
}
