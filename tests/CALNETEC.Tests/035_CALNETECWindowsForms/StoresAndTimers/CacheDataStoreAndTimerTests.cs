/*
 * Checks the static cache data store, the timer's AutoRestart handling and the mapping of edit
 * modes to GUI event operations. The cache store and its change event are static, so the first
 * test subscribes and turns Active on only inside try. Its finally block unsubscribes and sets
 * Active back to false, so no handler or active store is left for other tests.
 */
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DataStore;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Timers;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls.StoresAndTimers
{
	public class CacheDataStoreAndTimerTests
	{
		[Fact]
		public void CacheDataStoreStoresOnlyWhileActiveAndReportsEveryChange()
		{
			var events = new List<PELMETRACacheDataStoreEventArgs>();
			PELMETRACacheDataStoreEventHandler handler = (s, e) => events.Add(e);
			PELMETRACacheDataStore.PELMETRACacheDataStoreObjectChanged += handler;
			try
			{
				PELMETRACacheDataStore.Active = false;
				// While the store is inactive, adding stores nothing and raises no change event.
				PELMETRACacheDataStore.AddObject("g8.a", "x");
				Assert.Null(PELMETRACacheDataStore.GetObject("g8.a"));
				Assert.Empty(events);

				PELMETRACacheDataStore.Active = true;
				PELMETRACacheDataStore.AddObject("g8.a", "x");
				// GetObjectAs returns the object when it has the requested type. Asked for an int
				// with the default 0, it returns that default, because the stored value is a
				// string.
				Assert.Equal("x", PELMETRACacheDataStore.GetObjectAs<string>("g8.a"));
				Assert.Equal(0, PELMETRACacheDataStore.GetObjectAs("g8.a", 0));
				Assert.Equal(PELMETRACacheDataStoreEventType.New, events[0].EventType);
				// The New event carries the full type name of the stored object.
				Assert.Equal("System.String", events[0].TypeName);

				// Removing the object raises a Removed event with its name, and the object is gone
				// afterwards.
				PELMETRACacheDataStore.RemoveObject("g8.a");
				Assert.Null(PELMETRACacheDataStore.GetObject("g8.a"));
				Assert.Equal(PELMETRACacheDataStoreEventType.Removed, events[1].EventType);
				Assert.Equal("g8.a", events[1].Name);
			}
			finally
			{
				PELMETRACacheDataStore.PELMETRACacheDataStoreObjectChanged -= handler;
				PELMETRACacheDataStore.Active = false;
			}
		}

		[Fact]
		public void TimerStartSetsAutoRestartOnlyForYesOrNo()
		{
			using (var timer = new PELMETRATimer())
			{
				timer.StartTimer(0, ThreeState.Yes);
				Assert.True(timer.AutoRestart);
				// Starting without arguments keeps the AutoRestart value set earlier.
				timer.StartTimer();
				Assert.True(timer.AutoRestart);
				timer.StartTimer(0, ThreeState.No);
				Assert.False(timer.AutoRestart);
				timer.StopTimer();
			}
		}

		[Fact]
		public void EditModesMapToGUIEventOperations()
		{
			// AddNew and DuplicateExisting both map to AddItem, while EditExisting maps to
			// ChangeItem.
			Assert.Equal(E2KGUIEventItemOperation.AddItem, PELMETRAEditFormDataHolderEditMode.AddNew.E2XToGUIEventItemOperation());
			Assert.Equal(E2KGUIEventItemOperation.AddItem, PELMETRAEditFormDataHolderEditMode.DuplicateExisting.E2XToGUIEventItemOperation());
			Assert.Equal(E2KGUIEventItemOperation.ChangeItem, PELMETRAEditFormDataHolderEditMode.EditExisting.E2XToGUIEventItemOperation());
		}
	}
}
