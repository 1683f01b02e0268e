/*
 * Event argument types sent through E2KGUIManager.Events when a term definition, role definition
 * or term instance changes in a gendering data store. The term and role variants copy the scope
 * type from the definition they carry and fall back to PELMETRATermScopeType.All when it is null.
 * The instance variant carries only the instance and passes Guid.Empty as an extra ID to its base.
 */
using System;

using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
	[Serializable()]
	public class PELMETRATermChangedGUIEventArgs : E2KGUIEventArgs
	{
		public PELMETRATermChangedGUIEventArgs(string ySender,string yReciever,Guid yChannelID,E2KGUIEventItemOperation yOperation,PELMETRATermDefinition yTermDefinition)
			: base(ySender,ySender,yChannelID,yOperation)
		{
			// PELMETRAGenderingTermsDictionary.SetDirtyAll raises this with a null definition, so
			// listeners see scope All for a change that concerns every scope.
			if(yTermDefinition != null)
			{
				this._scopeType = yTermDefinition.ScopeType;
			}
			else
			{
				this._scopeType = PELMETRATermScopeType.All;
			}
			this._term = yTermDefinition;
		}

		PELMETRATermScopeType _scopeType;
		
		public PELMETRATermScopeType ScopeType
		{
			get { return _scopeType; }
		}

		PELMETRATermDefinition _term;

		public PELMETRATermDefinition Term
		{
			get { return _term; }
		}


	}

	[Serializable()]
	public class PELMETRARoleChangedGUIEventArgs : E2KGUIEventArgs
	{
		public PELMETRARoleChangedGUIEventArgs(string ySender, string yReciever, Guid yChannelID, E2KGUIEventItemOperation yOperation, PELMETRARoleDefinition yRoleDefinition)
			: base(ySender,ySender, yChannelID, yOperation)
		{
			if(yRoleDefinition != null)
			{
				this._scopeType = yRoleDefinition.ScopeType;
			}
			else
			{
				this._scopeType = PELMETRATermScopeType.All;
			}
			this._role = yRoleDefinition;
		}

		PELMETRATermScopeType _scopeType;
		
		public PELMETRATermScopeType ScopeType
		{
			get { return _scopeType; }
		}

		PELMETRARoleDefinition _role;

		public PELMETRARoleDefinition Role
		{
			get { return _role; }
		}

	}

	[Serializable()]
	public class PELMETRAInstanceChangedGUIEventArgs : E2KGUIEventItemOperationArgs
	{
		PELMETRATermInstance _instance;

		public PELMETRAInstanceChangedGUIEventArgs(string ySender, string yReciever, Guid yChannelID,E2KGUIEventItemOperation yOperation, PELMETRATermInstance yTermInstance)
			: base(ySender,ySender, yChannelID,Guid.Empty,yOperation)
		{
			this._instance = yTermInstance;
		}

		public PELMETRATermInstance Instance
		{
			get { return _instance; }
		}
	}
}
