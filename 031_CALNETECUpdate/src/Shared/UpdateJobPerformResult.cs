/*
 * Collects the outcome of each update in one job run, keyed by update id, and folds them into one
 * job status. SetUpdateResult stores or replaces a result, and GetAllResults copies the stored
 * results into an array. ResultingStatus and ToString both read through that array. A run skipped
 * because another was already running is flagged at construction, and ToString reports that
 * instead of a status.
 */
namespace CALNETEC.Update.Shared
{
    using System;

    using System.Collections;

	[Serializable]
	public class UpdateJobPerformResult
	{
		private bool _notPerformedBecauseAlreadyRunning;

		private Hashtable _updateResults = new Hashtable();

		internal UpdateJobPerformResult( bool yNotPerformedBecauseAlreadyRunning )
		{
			_notPerformedBecauseAlreadyRunning = yNotPerformedBecauseAlreadyRunning;
		}

		private string _messages = string.Empty;

		/// <summary>
		/// Returns null for an id with no stored result, since the Hashtable indexer gives null for
		/// a missing key.
		/// </summary>
		public UpdatePerformResult this[Guid yUpdateId]
		{
			get
			{
				return ( UpdatePerformResult ) _updateResults[ yUpdateId ];
			}
		}

		public void SetUpdateResult( UpdatePerformResult yResult )
		{
			// A second result with the same UpdateId replaces the first.
			_updateResults[ yResult.UpdateInfo.UpdateId ] = yResult;
		}

		public UpdatePerformResult[] GetAllResults()
		{
			UpdatePerformResult[] results = new UpdatePerformResult[ 0 ];
			if( _updateResults.Count > 0 )
			{
				results = new UpdatePerformResult[ _updateResults.Count ];
				int r = -1;
				foreach( DictionaryEntry entry in _updateResults )
				{
					r++;
					results[ r ] = ( UpdatePerformResult ) entry.Value;
				}
			}
			return results;
		}

		public string Messages
		{
			get
			{
				return _messages;
			}
			set
			{
				_messages = value;
			}
		}

		public bool NotPerformedBecauseAlreadyRunning
		{
			get
			{
				return _notPerformedBecauseAlreadyRunning;
			}
		}

		public UpdateSuccessStatus ResultingStatus
		{
			get
			{
				UpdateSuccessStatus jobStatus = UpdateSuccessStatus.Unknown;
				UpdatePerformResult[] results = this.GetAllResults();

                // A job with no results counts as OK.
                if( results.Length == 0 )
                {
                    jobStatus = UpdateSuccessStatus.OK;
                }

                // The first result sets the status, an Error stays, and a later OK only lifts
                // Necessary; for example Necessary then OK gives OK, while OK, Error, Necessary
                // gives Error.
                foreach( UpdatePerformResult res in results )
				{
					if( jobStatus == UpdateSuccessStatus.Unknown )
					{
						jobStatus = res.Status;
					}
					if( res.Status == UpdateSuccessStatus.Error )
					{
						jobStatus = UpdateSuccessStatus.Error;
					}
					if( res.Status == UpdateSuccessStatus.OK && jobStatus == UpdateSuccessStatus.Necessary )
					{
						jobStatus = UpdateSuccessStatus.OK;
					}
				}
				return jobStatus;
			}
		}

		public override string ToString()
		{
			// Checked first, because a skipped run holds no results and would otherwise report OK.
			if( _notPerformedBecauseAlreadyRunning )
			{
				return "Not performed because already Running.";
			}
			return this.ResultingStatus.ToString();
		}
	}
}
