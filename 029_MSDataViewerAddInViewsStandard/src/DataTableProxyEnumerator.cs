/*
 * Walks a DataTableProxyCollection by index and reads each row through the collection's indexer,
 * so Current has a row only after MoveNext has returned true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MSDataViewer.AddInViews.Standard
{
    public sealed class DataTableProxyEnumerator : IEnumerator, IEnumerator<DataTableProxyRow>
    {
        DataTableProxyCollection theProxy;
        int position;
        
        public DataTableProxyEnumerator(DataTableProxyCollection proxy)
        {
            this.theProxy = proxy;
            // Starts before the first row, so the first MoveNext moves to index 0.
            this.position = -1;
        }

        public bool MoveNext()
        {
            position++;
            // Count is read on every call, so the bound follows the collection's current size.
            return (position < this.theProxy.Count );
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                return theProxy[position];
            }
        }

        DataTableProxyRow IEnumerator<DataTableProxyRow>.Current
        {
            get
            {
                return (DataTableProxyRow)Current;
            }
        }

        public void Dispose()
        {

        }
    }
}
