using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	/// <summary>
	/// Zusammenfassung für SchedulePlanCollection.
	/// </summary>
	[Serializable()]
	public class SchedulePlanCollection: IDTaintedCollectionBase, IXmlNodeSaveable
	{
		//Zugriff auf einzelne SchedulePlan in SchedulePlanCollection
		/// <summary>
		/// Zugriff auf einzelne SchedulePlan in SchedulePlanCollection
		/// </summary>
		public SchedulePlan this[Guid yID]
		{
			get {return InternLookupByID(yID) as SchedulePlan;}
		}

		/// <summary>
		/// Creates a plan, adds it through Add so the edit-mode rule applies, and returns the same
		/// instance.
		/// </summary>
		public SchedulePlan AddNew()
		{
			SchedulePlan tmpCampaignOccurrence = new SchedulePlan();
			Add(tmpCampaignOccurrence);
			return tmpCampaignOccurrence;
		}

		/// <summary>
		/// Returns the index of the new entry. While the collection is in edit mode, every added
		/// plan is also put into edit mode. Duplicates are not checked.
		/// </summary>
		public int Add(SchedulePlan yOccurrence)
		{
			//If this is an existing list, the new item will already be in edit mode.
			//Don't save changes for new items, that we'll do later over the course
			//of the new item object's edit session. If we were to save now, we'd have
			//to read again. We don't want that sort of behavior.
			if (InEditMode)
			{
				if (!yOccurrence.InEditMode)
				{
					//New item not already in edit mode so we want to be in edit mode when
					//we attempt to edit the new item.
					yOccurrence.BeginEdit();
				}
			}
			return List.Add(yOccurrence);
		}

		public void Remove(SchedulePlan yOccurrence)
		{
			// Removing a plan that is not in the list does nothing.
			if (List.Contains(yOccurrence))
			{
				List.Remove(yOccurrence);
			}
		}

		public SchedulePlan this[int yIndex]
		{
			get {return List[yIndex] as SchedulePlan;}
			set {List[yIndex] = value;}
		}

		protected override bool MonitorChanges
		{
			get {return true;}
		}

		#region IXmlNodeSaveable Members

		/// <summary>
		/// Clears first, so the collection ends up holding only what the node contains. Entries
		/// that are not SchedulePlan are skipped. Items are added without Add, so they are never
		/// put into edit mode here.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			List.Clear();
			foreach (object tmpSYCampaignOccurrence in XmlHelper.ReadArrayOfXmlNodeSaveableFromXmlNode(yNode))
			{
				if (tmpSYCampaignOccurrence is SchedulePlan)
				{
					List.Add(tmpSYCampaignOccurrence);
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.WriteCollectionOfXmlNodeSaveableToXmlNode(List, yNode, yDocument);
		}

		#endregion		
	}
}
