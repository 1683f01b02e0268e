/*
 * Defines the exceptions the info store raises for node problems and a checker that recognises
 * them from recorded type names. Each exception keeps an optional node path and builds its own
 * Message text. The checker compares the TypeName string held in an ExceptionInfo with the full
 * names of these types, so it can classify an error from its stored type name alone.
 */
namespace CALNETEC.Infos.Store.Remoting
{
	using System;

	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Parent class for all infoItemExceptions.
	/// </summary>
	public abstract class InfoNodeException: EngineException
	{
		private InfoNodePath _path;
		
		/// <summary>
		/// Subclasses that identify a node by Guid pass null here, so each of them overrides
		/// Message, because the base getter reads Path.NodePath.
		/// </summary>
		public InfoNodeException( InfoNodePath yPath)
		{
			_path = yPath;
		}

		public InfoNodePath Path 
		{
			get
			{
				return _path;
			}
		}
		/// <summary>
		/// Only reached for subclasses that keep a path; a null path makes Path.NodePath throw.
		/// </summary>
		public override string Message
		{
			get
			{
				return  string.Format ("Exception for Node {0}.", Path.NodePath);
			}
		}
	}
  public class InfoNodeSubNodesExistException: InfoNodeException
  {
    private Guid _nodeId = Guid.Empty;
    /// <summary>
    /// No path is known for this error, so it is reported by node id only.
    /// </summary>
    public InfoNodeSubNodesExistException(Guid yNodeId): base( null)
    {
      _nodeId = yNodeId;
    }

    public override string Message
    {
      get
      {
        return  string.Format ("Node {0} has SubNodes !!", _nodeId);
      }
    }
  }
	public class InfoNodeContentTypeInconsistencyException: InfoNodeException
	{
		private InfoNodeContentType	wishedType	= InfoNodeContentTypes.UndefinedContent;
		private InfoNodeContentType gotType		= InfoNodeContentTypes.UndefinedContent;
		
		private Guid knotenID							= Guid.Empty;
  
		/// <summary>
		/// Records the content type the caller asked for and the type actually stored, for a node
		/// given by id.
		/// </summary>
		public InfoNodeContentTypeInconsistencyException(Guid yNodeID, InfoNodeContentType yWishedType, InfoNodeContentType yGotType):base (null)
		{
			knotenID	= yNodeID;
			wishedType	= yWishedType;
			gotType		= yGotType;
		}

		/// <summary>
		/// Exposes only the numeric Type of each InfoNodeContentType, so a receiver can compare
		/// them as plain integers.
		/// </summary>
		public int WishedType 
		{
			get
			{
				return wishedType.Type;
			}
		}

		public int GotType 
		{
			get
			{
				return gotType.Type;
			}
		}

		public override string Message
		{
			get
			{
				return String.Format ("Knoten {0}: Der Typ {1} wurde erwünscht. Im Datenbestand fand sich jedoch der Typ {2}.",this.knotenID, this.wishedType.Type, this.gotType.Type);
			}
		}

	}

  public class InfoNodeNoContentException: InfoNodeException
  {
    private Guid _nodeId = Guid.Empty;
    public InfoNodeNoContentException(Guid yNodeId): base( null)
    {
      _nodeId = yNodeId;
    }
    /// <summary>
    /// Overridden to false here and in InfoNodeNotFoundException, while the other exceptions in
    /// this file keep the value from EngineException.
    /// </summary>
    public override bool ShouldCountAsCatched
    {
      get
      {
        return false;
      }
    }
    public override string Message
    {
      get
      {
        return  string.Format ("KonfigurationNode {0} did not have any Content.", _nodeId);
      }
    }
  }
  public class InfoNodeNotFoundException: InfoNodeException
  {
    public InfoNodeNotFoundException(InfoNodePath yPath): base( yPath)
    {
    }
    public override bool ShouldCountAsCatched
    {
      get
      {
        return false;
      }
    }
    public override string Message
    {
      get
      {
        return  string.Format ("KonfigurationNode {0} could not be found.", 
          Path.NodePath);
      }
    }
  }

  public class InfoNodeAlreadyExistsException: InfoNodeException
  {
    public InfoNodeAlreadyExistsException(InfoNodePath yPath): base( yPath)
    {
    }

    public override string Message
    {
      get
      {
        return  string.Format ("InfoNode {0} already exists.", 
          Path.NodePath);
      }
    }
  }
  /// <summary>
  /// Each property tests Info.TypeName, the type name recorded in the ExceptionInfo, so
  /// classification needs only that string.
  /// </summary>
  public class ExceptionInfoInfoStoreExceptionChecker: CALNETEC.Common.Exceptions.ExceptionInfoCheckerBase
  {
    public ExceptionInfoInfoStoreExceptionChecker(CALNETEC.Common.Exceptions.ExceptionInfo yInfo):
      base (yInfo)
    {
    }
    /// <summary>
    /// Prefix test on the namespace name: any type whose full name starts with
    /// "CALNETEC.Infos.Store.Remoting" counts, including this checker and types in sub-namespaces
    /// such as ".SQL".
    /// </summary>
    public bool InfoNodeException 
    {
      get
      {
        if (this.Info.TypeName.StartsWith (typeof (InfoNodeException).Namespace))
          return true;
        return false;
      }
    }
    /// <summary>
    /// Exact full-name match, so a class derived from this exception does not match.
    /// </summary>
    public bool InfoNodeAlreadyExistsException
    {
      get
      {
        return Info.TypeName == typeof (InfoNodeAlreadyExistsException).FullName;
      }
    }

    public bool InfoNodeContentTypeInconsistencyException
    {
      get
      {
        return Info.TypeName == typeof (InfoNodeContentTypeInconsistencyException).FullName;
      }
    }
    public bool InfoNodeSubNodesExistException
    {
      get
      {
        return Info.TypeName == typeof (InfoNodeSubNodesExistException).FullName;
      }
    }
    public bool InfoNodeNoContentException
    {
      get
      {
        return Info.TypeName == typeof (InfoNodeNoContentException).FullName;
      }
    }
    public bool InfoNodeNotFoundException
    {
      get
      {
        return Info.TypeName == typeof (InfoNodeNotFoundException).FullName;
      }
    }
  }
}
