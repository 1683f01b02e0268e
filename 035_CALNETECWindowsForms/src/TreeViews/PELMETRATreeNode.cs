/*
 * A TreeNode subclass that carries extra display data alongside the standard Tag. That data covers
 * image key paths, a count with bold and color settings, an alternate color pair, and a Hashtable
 * of named extra tags. New children go through PELMETRAAddNode, which inserts the node and then
 * asks an owning PELMETRATreeView to show the state of both parent and child. Paths are built by
 * walking up the parents, by tag, Name or Text. Several members cast children or parents to
 * PELMETRATreeNode, so the tree is expected to hold only this type. Dispose empties the extra tags
 * and is also run from the finalizer.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TreeViews
{
	/// <summary>
	/// Implements IIDTaintedObject through ID and IE2KTaggedObject through an explicit Tag
	/// property.
	/// </summary>
	public class PELMETRATreeNode : TreeNode, IIDTaintedObject, IE2KTaggedObject
	{
		#region simple methods
		/// <summary>
		/// Does nothing while the node is not attached to a TreeView.
		/// </summary>
		public void Select() 
		{
			if (TreeView != null)
				TreeView.SelectedNode = this;
		}

		#region Parent and Nodes methods & properties
		public PELMETRATreeNode PELMETRAParentNode 
		{
			get { return this.Parent as PELMETRATreeNode; }
		}
		
		public PELMETRATreeNode[] PELMETRANodes 
		{
			get 
			{
				// Cast throws InvalidCastException if any child is a plain TreeNode, so every
				// child must be a PELMETRATreeNode. Each call builds a new array.
				var L = new List<PELMETRATreeNode>(Nodes.Cast< PELMETRATreeNode>());
				return L.ToArray();
			}
		}

		public PELMETRATreeNode[] PELMETRACheckedNodes
		{
			get 
			{
				var L = new List<PELMETRATreeNode>();
				// Only direct children are examined, not grandchildren, and the Cast throws just
				// as in PELMETRANodes.
				foreach(PELMETRATreeNode N in Nodes.Cast<PELMETRATreeNode>())
				    if (N.Checked)
						L.Add(N);
				return L.ToArray();
			}
		}

		/// <summary>
		/// Each read builds a fresh array, so this and the checked count cost time in proportion to
		/// the number of children.
		/// </summary>
		public int PELMETRANodesCount 
		{
			get { return PELMETRANodes.Length; }
		}

		public int PELMETRACheckedNodesCount 
		{
			get { return PELMETRACheckedNodes.Length; }
		}

		public bool PELMETRAAnyNodesChecked 
		{
			get { return PELMETRACheckedNodesCount > 0; }
		}
	
		/// <summary>
		/// True for a node with no children, since 0 equals 0.
		/// </summary>
		public bool PELMETRAAllNodesChecked
		{
			get { return PELMETRACheckedNodesCount == PELMETRANodesCount; }
		}

		/// <summary>
		/// Null when the node is unattached or sits in a plain TreeView, and PELMETRAAddNode checks
		/// for that before refreshing.
		/// </summary>
		private PELMETRATreeView PELMETRATreeView 
		{
			get { return this.TreeView as PELMETRATreeView; }
		}
		#endregion
		#endregion

		#region successor and ancestor
		public bool HasSuccessor
		{
			get { return (PELMETRAGetSuccessor() != null); }
		}
		
		public bool HasAncestor
		{
			get { return (PELMETRAGetAncestor() != null); }
		}

		public PELMETRATreeNode PELMETRAGetSuccessor()
		{
			// Follows visible order, so children of collapsed nodes are skipped. Null when there
			// is no next node or it is not a PELMETRATreeNode.
			return this.NextVisibleNode as PELMETRATreeNode;
		}
		
		/// <summary>
		/// Uses the previous visible node, so for a first child this returns its parent and
		/// otherwise usually a sibling or that sibling's last visible descendant.
		/// </summary>
		public PELMETRATreeNode PELMETRAGetAncestor()
		{
			return this.PrevVisibleNode as PELMETRATreeNode;
		}
		#endregion

		#region image properties
		private string _imageKeyPath = "";
		private string _leftImageKeyPath = "";
		private string _rightImageKeyPath = "";
		private string _secondImageKeyPath = "";
		
		public string ImageKeyPath 
		{
			get { return this._imageKeyPath; }
			set 
			{ 
				// Only a different path clears IsImageEnsured, and assigning the same path keeps
				// the flag as it was.
				if (ImageKeyPath != value)
					IsImageEnsured = false;
				_imageKeyPath = value;
			}
		}
		public string LeftImageKeyPath 
		{
			get { return this._leftImageKeyPath; }
			set { _leftImageKeyPath = value; }
		}
		public string RightImageKeyPath 
		{
			get { return this._rightImageKeyPath; }
			set { _rightImageKeyPath = value; }
		}
		public string SecondImageKeyPath 
		{
			get { return this._secondImageKeyPath; }
			set { _secondImageKeyPath = value; }
		}

		/// <summary>
		/// Cleared by ImageKeyPath changes, while this class never sets it to true.
		/// </summary>
		public bool IsImageEnsured 
		{
			get; set;
		}
		#endregion

		#region text appendings
		int _count = 0;
		bool _countBold = false;
		Color _countColor = Color.Empty;

		/// <summary>
		/// The getter reports the live child count, while the setter writes the same field that
		/// UserCount reads.
		/// </summary>
		public int NodeCount 
		{
			get { return Nodes.Count; }
			set { _count = value; }
		}

		public int UserCount 
		{
			get { return this._count; }
			set { _count = value; }
		}
		
		public bool CountBold
		{
			get { return this._countBold; }
			set { _countBold = value; }
		}
		
		public Color CountColor
		{
			get { return this._countColor; }
			set { _countColor = value; }
		}
		#endregion

		#region color properties
		private PELMETRAColorPair _alternateColor = PELMETRAColorPair.Empty;
		public PELMETRAColorPair AlternateColor 
		{
			get { return this._alternateColor; }
			set { _alternateColor = value; }
		}
		#endregion

		#region tags operations
		/// <summary>
		/// Named values of any type, exposed directly through HTAdditionalTags.
		/// </summary>
		Hashtable _htAdditionalTags = new Hashtable();

		public Hashtable HTAdditionalTags 
		{
			get { return this._htAdditionalTags; }
		}

		/// <summary>
		/// Overwrites any value already stored under the name, and a null name makes the Hashtable
		/// throw ArgumentNullException.
		/// </summary>
		public void SetAdditionalTag(string yName, object yDefault) 
		{
			_htAdditionalTags[yName] = yDefault;
		}

		#region URL and ID operations
		public string TagAsURL 
		{
			get { return GetURL(this); }
		}

		/// <summary>
		/// Tags joined with "." from the root down. For example, tags "a", "b" and "c" give "a.b.c"
		/// for the deepest node. Every ancestor must be a PELMETRATreeNode.
		/// </summary>
		public static string GetURL(PELMETRATreeNode yNode) 
		{
			PELMETRATreeNode N = yNode;
			string URL = N.TagAsString;
			// Each step prepends the parent's tag, so the root's tag ends up first.
			while (N.Parent != null) 
			{
				N = N.Parent as PELMETRATreeNode;
				URL = N.TagAsString + "." + URL;
			}
			return URL;
		}

		public Guid TagAsID 
		{
			get { return PELMETRATaggedObject.GetTagAsID(this.Tag); }
		}

		public string TagAsString 
		{
			get { return PELMETRATaggedObject.GetTagAsString(this.Tag); }
		}

		public T GetTagAs<T>() 
		{
			return PELMETRATaggedObject.GetTagAs<T>(this.Tag, default(T));
		}

		public T GetTagAs<T>(T yDefault) 
		{
			return PELMETRATaggedObject.GetTagAs<T>(this.Tag, yDefault);
		}
		#endregion

		#region additional tags operations
		/// <summary>
		/// Returns yDefault when the name is missing or the stored value is not a T. A stored null
		/// also gives yDefault, because null is never a T. Example: with 5 stored under "x",
		/// GetAdditionalTag&lt;string&gt;("x", "d") returns "d".
		/// </summary>
		public T GetAdditionalTag<T>(string yName, T yDefault) 
		{
			T TResult = yDefault;

			if (_htAdditionalTags.ContainsKey(yName)) 
			{
				object Obj = _htAdditionalTags[yName];

				if (Obj is T) 
					TResult = (T) Obj;
			}
			return TResult;
		}

		/// <summary>
		/// When the name is absent, yDefault is stored and returned. When a value of another type
		/// is present, it is left in place and yDefault is returned without being stored.
		/// </summary>
		public T EnsureAdditionalTag<T>(string yName, T yDefault) 
		{
			T TResult = yDefault;

			if (_htAdditionalTags.ContainsKey(yName)) 
			{
				object Obj = _htAdditionalTags[yName];

				if (Obj is T) 
					TResult = (T) Obj;
			} 
			else 
				_htAdditionalTags[yName] = TResult;
			
			return TResult;
		}
		#endregion
		#endregion

		#region **.ctor & .dtor
		/// <summary>
		/// Only this constructor sets Name, so nodes built by the others keep TreeNode's default
		/// Name. ImageKeyPath goes through its setter, so a non-empty path clears IsImageEnsured.
		/// </summary>
		public PELMETRATreeNode(string yName, string yText, 
			string yImageKeyPath, string yToolTipText, object yTag) 
		{
			Name = yName;
			Text = yText;
			ImageKeyPath = yImageKeyPath;
			ToolTipText = yToolTipText;
			Tag = yTag;
		}

		public PELMETRATreeNode(string yText, string yImageKeyPath,
			string yToolTipText, object yTag) 
		{
			Text = yText;
			ImageKeyPath = yImageKeyPath;
			ToolTipText = yToolTipText;
			Tag = yTag;
		}

		public PELMETRATreeNode(string yText, string yImageKeyPath, string yToolTipText)
			:
			this(yText, yImageKeyPath, yToolTipText, null)
		{
		}

		public PELMETRATreeNode() 
		{
		}

		/// <summary>
		/// Dispose only empties the tag table, and its null check makes a second call harmless.
		/// </summary>
		~PELMETRATreeNode()
		{
			Dispose();
		}
		#endregion
		
		#region operations
		/// <summary>
		/// Sets the three extra image paths before adding, so the view shows the node with its
		/// images in place.
		/// </summary>
		public PELMETRATreeNode PELMETRAAddToNode(
			string yText, 
			string yImageKeyPath, 
			string ySecondImageKeyPath,
			string yLeftImageKeyPath, 
			string yRightImageKeyPath,
			string yToolTipText
			) 
		{
			var N = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText);
			N.SecondImageKeyPath = ySecondImageKeyPath;
			N.LeftImageKeyPath = yLeftImageKeyPath;
			N.RightImageKeyPath = yRightImageKeyPath;
			return PELMETRAAddNode(N);
		}

		public PELMETRATreeNode PELMETRAAddNodeTagged(string yName, string yText, 
			string yImageKeyPath, string yToolTipText, object yTag) 
		{
			PELMETRATreeNode N = new PELMETRATreeNode(yName, yText, yImageKeyPath, 
				yToolTipText, yTag);
			return PELMETRAAddNode(N);
		}

		public PELMETRATreeNode PELMETRAAddNodeTagged(string yText,  string yImageKeyPath, 
			string yToolTipText, object yTag) 
		{
			PELMETRATreeNode N = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText, 
				yTag);
			return PELMETRAAddNode(N);
		}

		public PELMETRATreeNode PELMETRAAddNode(string yName, string yText, 
			string yImageKeyPath, string yToolTipText) 
		{
			return PELMETRAAddNodeTagged(yName, yText, yImageKeyPath, yToolTipText, 
				null);
		}

		public PELMETRATreeNode PELMETRAAddNode(string yText, string yImageKeyPath, 
			string yToolTipText) 
		{
			return PELMETRAAddNodeTagged(yText, yImageKeyPath, yToolTipText, null);
		}

		/// <summary>
		/// Insertion comes first so that the child belongs to the view when its state is shown, and
		/// the parent is refreshed as well. Outside a PELMETRATreeView the child is only added.
		/// </summary>
		public PELMETRATreeNode PELMETRAAddNode(PELMETRATreeNode yNode) 
		{
			Nodes.Add(yNode);
			if (PELMETRATreeView != null) 
			{
				PELMETRATreeView.ShowNodeState(this, false);
				PELMETRATreeView.ShowNodeState(yNode, false);
			}
			return yNode;
		}

		/// <summary>
		/// Recurses up to the nearest parent that is not a PELMETRATreeNode and skips the separator
		/// while the parent path is empty. Example with "/" and Names "", "a", "b" from root down:
		/// the root gives "", the child gives "a", and the grandchild gives "a/b".
		/// </summary>
		public string PELMETRAFullPathByName(string ySeparator) 
		{
			string SResult = Name;

			if (PELMETRAParentNode != null) 
			{
				string STemp = PELMETRAParentNode.PELMETRAFullPathByName(ySeparator);
				SResult = STemp + (STemp == "" ? "" : ySeparator) + SResult;
			}
			return SResult;
		}

		/// <summary>
		/// Same walk as PELMETRAFullPathByName, using Text instead of Name.
		/// </summary>
		public string PELMETRAFullPathByText(string ySeparator) 
		{
			string SResult = Text;

			if (PELMETRAParentNode != null) 
			{
				string STemp = PELMETRAParentNode.PELMETRAFullPathByText(ySeparator);
				SResult = STemp + (STemp == "" ? "" : ySeparator) + SResult;
			}
			return SResult;
		}

		public void Dispose() 
		{
			if (_htAdditionalTags != null) 
			{
				_htAdditionalTags.Clear();
				_htAdditionalTags = null;
			}
		}
		#endregion

		#region ObjectIDString & object properties
		/// <summary>
		/// Guid.Empty when Tag is null or does not implement IIDTaintedObject. Unlike TagAsID, it
		/// reads the ID from the tag object itself.
		/// </summary>
		public Guid ID 
		{
			get { return this.Tag is IIDTaintedObject ? (this.Tag as IIDTaintedObject).ID : Guid.Empty; }
		}

		/// <summary>
		/// Returns the same Tag that TreeNode holds.
		/// </summary>
		object IE2KTaggedObject.Tag
		{
			get { return Tag; }
		}
		#endregion
	}
}
