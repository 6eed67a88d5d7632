/*
 * Carries a button id, control id, document id and a boolean new state as a read-only event
 * payload: the constructor copies the four values into readonly fields and each property returns
 * its field unchanged.
 */
using TORLANOR.ThermaDataStudio.Standard;
using Microsoft.Extensions.Logging;
using MSDataSource.AddInViews.Standard;
using System;

namespace TORLANOR.ThermaDataStudio
{
	public class CommonEventsEventArgs2
	{
		private readonly Guid cacheButtonID;
		private readonly Guid cacheDocumentID;
		private readonly Guid cacheControlID;
		private readonly bool cacheNewState;

		/// <summary>
		/// Arguments come in button, control, document order, which differs from the order of the
		/// fields, so callers must match them by position.
		/// </summary>
		public CommonEventsEventArgs2(Guid buttonID, Guid controlID, Guid documentID, bool newState)
		{
			cacheButtonID = buttonID;
			cacheControlID = controlID;
			cacheDocumentID = documentID;
			cacheNewState = newState;
		}

		public Guid ButtonId
		{
			get
			{
				return cacheButtonID;
			}
		}
		public Guid DocumentId
		{
			get
			{
				return cacheDocumentID;
			}
		}
		public Guid ControlId
		{
			get
			{
				return cacheControlID;
			}
		}

		public bool NewState
		{
			get
			{
				return cacheNewState;
			}
		}
	}
}
