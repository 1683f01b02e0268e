/*
 * Carries the data a handler returns to hand over a document merger: the merger, the name of the
 * control to merge into, and whether to merge recursively. Every property starts empty (null, ""
 * or false) until a handler sets it.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Document;
namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for DocumentGetDocMergerEventArgs.
	/// </summary>
	[Serializable()]
	public class DocumentGetDocMergerEventArgs : System.EventArgs
	{
		private PELMETRADocMerger _merger = null;
    private bool _mergeRecursive = false;
    private string _nameOfControl = "";

    public DocumentGetDocMergerEventArgs()
    {
    }

    public PELMETRADocMerger Merger
    {
      get { return this._merger; }
      set { this._merger = value; }
    }

    public string NameOfControlForMerge
    {
      get { return this._nameOfControl; }
      set { this._nameOfControl = value; }
    }

    public bool MergeRecursive
    {
      get { return this._mergeRecursive; }
      set { this._mergeRecursive = value; }
    }
   
	}
}
