/*
 * An extension that lists the file types it supports. It can open a file into a document within a
 * time window, save a document with given options, and show a save-as options page.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
	public interface IFileSupportExtension : IStudioExtension
	{
		IReadOnlyList<SupportedFileTypes> SupportedFileTypes { get; }

		bool OpenFile(Guid documentID, string filename, DateTimeOffset earliest, DateTimeOffset latest);

		bool SaveFile(Guid documentID, SaveAsOptionsPageResult saveOptions);

		SaveAsOptionsPageResult ShowSaveAsOptionsPage(IntPtr windowHandle, Guid documentID, string fileExtension,
			DateTime startTime, DateTime endTime, SaveAsOptionsPageResult currentResult);
	}

}
