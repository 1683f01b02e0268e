/*
 * Carries the sorter to handlers of its two events; the derived type also carries each candidate
 * channel's first buffered item and the channel and item a handler picks.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Diese Klasse dient zum Übergeben der Argumente an Streaminitiatoren, die vor dem Merging Daten abholen möchten.
	/// </summary>
	[Serializable]
	public class ChannelSorterDataSortedEventArgs : EventArgs
	{
		private ChannelSorter _sorter;

		public ChannelSorterDataSortedEventArgs( ChannelSorter ySorter )
		{
			this._sorter = ySorter;
		}
		public ChannelSorter Sorter
		{
			get
			{
				return this._sorter;
			}
		}
	}
	[Serializable]
	public class ChannelSorterDetermineNextDataEventArgs : ChannelSorterDataSortedEventArgs
	{
		/// <summary>
		/// Maps each channel key to that channel's first waiting item.
		/// </summary>
		private Hashtable _htTupel;
		private object _nextDataChannelKey;
		private object _nextData;

		public ChannelSorterDetermineNextDataEventArgs( ChannelSorter ySorter, Hashtable yTupel ) : base( ySorter )
		{
			this._htTupel = yTupel;
		}

		public IEnumerable ChannelKeys
		{
			get
			{
				// Copies the keys, so a handler can enumerate them while reading the table.
				return new ArrayList( this._htTupel.Keys );
			}
		}

		public object GetChannelData( object yChannelKey )
		{
			return this._htTupel[ yChannelKey ];
		}

		/// <summary>
		/// A handler chooses by calling this; if none does, NextDataChannelKey stays null and the
		/// sorter takes nothing this round.
		/// </summary>
		public void SetNextSortedData( object yNextDataChannelKey, object yNextData )
		{
			this._nextDataChannelKey = yNextDataChannelKey;
			this._nextData = yNextData;
		}

		public object NextDataChannelKey
		{
			get
			{
				return this._nextDataChannelKey;
			}
		}

		public object NextData
		{
			get
			{
				return this._nextData;
			}
		}
	}
}
