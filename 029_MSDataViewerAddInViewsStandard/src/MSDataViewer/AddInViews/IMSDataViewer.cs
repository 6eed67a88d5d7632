using System;
using System.Collections.Generic;
using MSDataViewer.AddInViews.Standard;

namespace MSDataViewer.AddInViews
{
    /// <summary>
    /// A data viewer add-in: the host hands it itself, then each document as it opens and closes.
    /// </summary>
    public interface IMSDataViewer
    {
        string Name { get; }

        Version Version { get; }

        IList<IOptionsPage> OptionsPages { get; }

        IList<IButtonRequestObject> Buttons { get; }

        void InitializeDataViewer(IMSDataViewersHost host);

        void DocumentAdded(IMSDocument theDocument);

        void DocumentRemoved(Guid documentId);
    }
}
