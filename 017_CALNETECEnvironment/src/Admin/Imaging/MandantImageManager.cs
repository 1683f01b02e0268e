/*
 * Stores and reads an image (a byte array) and a URL string for each mandant in an InfoStore under
 * a fixed configuration root. Guid.Empty selects a shared default entry. Writes and reads first
 * resolve node paths through GetMandantImagePath, then call the store with an ExceptionListener
 * that treats not-found and no-content as normal outcomes. A read falls back to the default
 * entry's image and URL when the mandant has no image of its own.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Environment.Admin.Imaging
{

	public class MandantImageManager : MarshalByRefObject, CALNETEC.Environment.Data.IMandantImageManager
	{
		private static DebugLog.LogChannel _logChannel = 
			DebugLog.LogChannel.GetLogChannel("MandantImageManager");

		private InfoStore _infoStore;

		/// <summary>
		/// Each mandant's image node sits directly under this root, while its URL node sits under
		/// the root's URL child.
		/// </summary>
		private InfoNodePath _imagesRoot;
		private InfoNodePath _imagesDefaultMandant;

		public MandantImageManager(InfoStore yInfoStore)
		{
			this._infoStore = yInfoStore;
			this._imagesRoot = new InfoNodePath(@"\\Configuration\Common\Imaging\Mandanten");
			// Node used for Guid.Empty; its URL and prefix paths are built by adding URL and
			// Prefix to it.
			this._imagesDefaultMandant = this._imagesRoot + "Default";
		}

		#region IMandantImageManager Members

		public bool SetImageForMandant(System.Guid ySessionID, System.Guid yMandantID, byte[] yImageBytes)
		{
			return SetImageForMandant(ySessionID, yMandantID, yImageBytes, "");
		}

		/// <summary>
		/// Null or empty bytes act as a delete request for both the image node and the URL node,
		/// and the method reports true. Otherwise both nodes are written, and the result is true
		/// only if both writes return true.
		/// </summary>
		public bool SetImageForMandant(System.Guid ySessionID, System.Guid yMandantID, byte[] yImageBytes, string yImageUrl)
		{
			bool theRet = false;

			InfoNodePath theUrlPath;
			InfoNodePath thePrefixPath;
			InfoNodePath theImagePath = this.GetMandantImagePath(yMandantID, out theUrlPath, out thePrefixPath);

			ExceptionListener theEl = new ExceptionListener("SetImageForMandant");

			if (yImageBytes == null || yImageBytes.Length == 0)
			{
				this._infoStore.DeleteNode(theImagePath, theEl);
				this._infoStore.DeleteNode(theUrlPath, theEl);
				theRet = true;
			}
			else
			{
				theRet = this._infoStore.SetInfo(theImagePath, yImageBytes, ySessionID, theEl);
				theRet &= this._infoStore.SetInfo(theUrlPath, yImageUrl, ySessionID, theEl);
			}

			// Not-found and no-content are expected when deleting a node that does not exist. Only
			// other caught exceptions are logged and turn the result into false.
			if (theEl.HasCatchedExceptionsExcept(typeof(InfoNodeNotFoundException), typeof(InfoNodeNoContentException)))
			{
				DebugLog.WriteLine("Fehler beim Löschen des InfoNodes {0}:\r\n{1}", theImagePath, theEl);
				theRet = false;
			}		

			return theRet;
		}

		/// <summary>
		/// When the mandant has no image, its own URL is discarded, so the returned URL comes from
		/// the same entry as the returned image. The image is null if the default entry has none
		/// either.
		/// </summary>
		public byte[] GetImageForMandant(System.Guid yMandantID, out string yImageUrl)
		{
			InfoNodePath theUrlPath;
			InfoNodePath thePrefixPath;
			InfoNodePath theImagePath = this.GetMandantImagePath(yMandantID, out theUrlPath, out thePrefixPath);
			byte[] theRet = LoadImageFromPath(theImagePath);
			string theUrl = LoadURLFromPath(theUrlPath);

			if (theRet == null)
			{
				theImagePath = this.GetMandantImagePath(Guid.Empty, out theUrlPath, out thePrefixPath); 
				theUrl = LoadURLFromPath(theUrlPath);
				theRet = LoadImageFromPath(theImagePath);
			}

			yImageUrl = theUrl;
			
			return theRet;
		}

		
		public byte[] GetImageForMandant(System.Guid yMandantID)
		{
			string duKack;
			return this.GetImageForMandant(yMandantID, out duKack);
		}	

		/// <summary>
		/// Loads the image as well, so the URL follows the same fallback to the default entry when
		/// the mandant has no image.
		/// </summary>
		public string GetImageURLForMandant(System.Guid yMandantID)
		{
			string theRet;
	
			this.GetImageForMandant(yMandantID, out theRet);
			
			return theRet;
		}

		#endregion

		#region Private Member

		/// <summary>
		/// Returns the image node path and passes the URL and prefix node paths back through out
		/// parameters. For Guid.Empty, all three come from the default node.
		/// </summary>
		private InfoNodePath GetMandantImagePath(Guid yMandantID, out InfoNodePath yImageUrlPath, out InfoNodePath yMandantPrefixPath)
		{
			// erstmal Default setzen
			InfoNodePath theRet = this._imagesRoot;
			yImageUrlPath = this._imagesRoot + "URL";
			yMandantPrefixPath = this._imagesRoot + "Prefix";

			if (yMandantID == Guid.Empty)
			{
				theRet = this._imagesDefaultMandant;
				yImageUrlPath = this._imagesDefaultMandant + "URL";
				yMandantPrefixPath = this._imagesDefaultMandant + "Prefix";
			}
			else
			{
				// Format B writes the Guid with braces and hyphens, for example
				// {3f2504e0-4f89-11d3-9a0c-0305e82c3301}. The image path is the root plus that
				// text; the URL path is root plus URL plus that text.
				theRet = theRet + yMandantID.ToString("B");
				yImageUrlPath = yImageUrlPath + yMandantID.ToString("B");
				yMandantPrefixPath = yMandantPrefixPath + yMandantID.ToString("B");
			}
			return theRet;
		}


		/// <summary>
		/// Returns null rather than an empty array when the node is missing or holds no bytes;
		/// GetImageForMandant takes null as its signal to fall back to the default entry.
		/// </summary>
		private byte[] LoadImageFromPath(InfoNodePath yPath)
		{
			byte[] theRet = null;
			ExceptionListener theEl = new ExceptionListener("LoadImageFromPath");

			byte[] theByteContents = this._infoStore.GetInfo(yPath, new byte[0], theEl);

			if ((theByteContents != null) && (theByteContents.Length != 0))
			{
				theRet = theByteContents;
			}
			
			if (theEl.HasCatchedExceptionsExcept(typeof(InfoNodeNotFoundException), typeof(InfoNodeNoContentException)))
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Laden eines Images für Mandant von Pfad {0}:\r\n{1}", yPath, theEl);
			}		
			
			return theRet;

		}

		/// <summary>
		/// Passes an empty string to the store as the default and returns the store's result
		/// unchanged. Errors other than not-found and no-content are only logged.
		/// </summary>
		private string LoadURLFromPath(InfoNodePath yPath)
		{
			string theRet = "";
			ExceptionListener theEl = new ExceptionListener("LoadURLFromPath");

			theRet = this._infoStore.GetInfo(yPath, "", theEl);

			if (theEl.HasCatchedExceptionsExcept(typeof(InfoNodeNotFoundException), typeof(InfoNodeNoContentException)))
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Laden einer Image-URL für Mandant von Pfad {0}:\r\n{1}", yPath, theEl);
			}		
			
			return theRet;

		}

		#endregion

	}
}
