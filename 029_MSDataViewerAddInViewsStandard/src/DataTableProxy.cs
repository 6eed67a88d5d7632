using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace MSDataViewer.AddInViews.Standard
{
  /// <summary>
  /// A Proxy to the Sample Collection
  /// </summary>
  public class DataTableProxyCollection : IBindingList, ITypedList, IList<DataTableProxyRow>
  {
    private IMSDocument theDocument;
    private int? count;
    /// <summary>
    /// Caches row wrappers by index. An entry is dropped on RowChanged, and the whole cache is
    /// dropped on any other list change.
    /// </summary>
    private ConcurrentDictionary<int, DataTableProxyRow> rowCache;
    /// <summary>
    /// Null means the column descriptors must be rebuilt by the next GetItemProperties call.
    /// </summary>
    private PropertyDescriptorCollection tableProperties;

    /// <summary>
    /// Gets the document.
    /// </summary>
        /// <returns> The document</returns>
    public IMSDocument GetDocument()
    {
      return theDocument;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTableProxyCollection" /> class.
    /// </summary>
    /// <param name="documentToBindAgainst">The document to bind against.</param>
    /// <exception cref="ArgumentNullException">documentToBindAgainst</exception>
    public DataTableProxyCollection( IMSDocument documentToBindAgainst )
    {
      if ( documentToBindAgainst == null )
      {
        throw new ArgumentNullException( "documentToBindAgainst" );
      }

      count = null;
      theDocument = documentToBindAgainst;
      // The subscription is never removed, so the document keeps this collection alive while the
      // document itself is alive.
      theDocument.ListChanged += theDocument_ListChanged;
      tableProperties = null;
      rowCache = new ConcurrentDictionary<int, DataTableProxyRow>();
    }

    private void theDocument_ListChanged( object sender, ListChangedEventArgs e )
    {
      if ( e.ListChangedType == ListChangedType.ColumnAdded || e.ListChangedType == ListChangedType.ColumnDeleted ||
           e.ListChangedType == ListChangedType.ColumnRenamed )
      {
        // Any column change invalidates the cached descriptors.
        tableProperties = null;
      }

      if ( e.ListChangedType == ListChangedType.RowChanged )
      {
        DataTableProxyRow toRemove;
        rowCache.TryRemove( e.newIndex, out toRemove );
      }

      else
      {
        // Any other change may add, remove or move rows, so the cached rows and count are dropped.
        rowCache.Clear();
        count = null;
      }

      if ( ListChanged != null )
      {
        // Re-raises the event with this collection as the sender, so bound grids see the proxy
        // rather than the document.
        ListChanged( this, new System.ComponentModel.ListChangedEventArgs( (System.ComponentModel.ListChangedType)e.ListChangedType, e.newIndex, e.oldIndex ) );
      }
    }

    #region IList Members

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>An <see cref="IEnumerator" /> object that can be used to iterate through the collection.</returns>
    public IEnumerator GetEnumerator()
    {
      return new DataTableProxyEnumerator( this );
    }

    /// <summary>
    /// Copies to the array.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="index">The index.</param>
    /// <exception cref="ArgumentNullException">array</exception>
    public void CopyTo( Array array, int index )
    {
      if ( array == null )
        throw new ArgumentNullException( "array" );
      // Copies all rows into the array, starting at the given index.
      for ( int i = 0; i < Count; i++ )
      {
        array.SetValue( this[ i ], index + i );
      }
    }

    /// <summary>
    /// Copies to the array.
    /// </summary>
    /// <param name="array">The target array.</param>
    /// <param name="arrayIndex">The array index.</param>
    /// <exception cref="ArgumentNullException">array</exception>
    public void CopyTo( DataTableProxyRow[] array, int arrayIndex )
    {
      if ( array == null )
        throw new ArgumentNullException( "array" );
      // As above: all rows are copied, starting at arrayIndex.
      for ( int i = 0; i < Count; i++ )
      {
        array.SetValue( this[ i ], arrayIndex + i );
      }
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection" />.
    /// </summary>
    /// <returns>
    /// The number of elements contained in the <see cref="T:System.Collections.ICollection" />.
    /// </returns>
    public int Count
    {
      get
      {
        if ( !count.HasValue )
        {
          // The row count is fetched lazily and cached until a list change other than RowChanged clears it.
          count = theDocument.GetNumberOfRows();
        }

        return count.Value;
      }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection" />.
    /// </summary>
    /// <returns>
    /// An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection" />.
    /// </returns>
    public object SyncRoot
    {
      get { return this; }
    }

    /// <summary>
    /// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection" /> is synchronized (thread safe).
    /// </summary>
    /// <returns>
    /// true if access to the <see cref="T:System.Collections.ICollection" /> is synchronized (thread safe); otherwise, false.
    /// </returns>
    public bool IsSynchronized
    {
      // Reports true even though access is not serialized by this class.
      get { return true; }
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="value">The value.</param>
        /// <returns> Nothing; always throws</returns>
    public int Add( object value )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Determines whether the <see cref="T:System.Collections.IList" /> contains a specific value.
    /// </summary>
    /// <param name="value">The object to locate in the <see cref="T:System.Collections.IList" />.</param>
    /// <returns>
    /// true if the <see cref="T:System.Object" /> is found in the <see cref="T:System.Collections.IList" />; otherwise, false.
    /// </returns>
    public bool Contains( object value )
    {
      // Always false, and IndexOf always returns -1. Rows cannot be located by value.
      return false;
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    public void Clear()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Determines the index of a specific item in the <see cref="T:System.Collections.IList" />.
    /// </summary>
    /// <param name="value">The object to locate in the <see cref="T:System.Collections.IList" />.</param>
    /// <returns>
    /// The index of value if found in the list; otherwise, -1.
    /// </returns>
    public int IndexOf( object value )
    {
      return -1;
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    public void Insert( int index, object value )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="value">The value.</param>
    public void Remove( object value )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="index">The index.</param>
    public void RemoveAt( int index )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets an <see cref="DataTableProxyRow" /> at the specified index.
    /// </summary>
    /// <value></value>
    public object this[ int index ]
    {
      get
      {
        // Negative indexes return null rather than throwing. Indexes past the end are passed
        // straight to the document.
        if ( index < 0 )
        {
          return null;
        }

        // GetRow runs and a new wrapper is built on every access, even when the index is already
        // cached. TryAdd keeps the first wrapper, so ReturnDoubleNotProbeReadingClass is only
        // applied when a row is first cached.
        rowCache.TryAdd( index, new DataTableProxyRow( theDocument.GetRow( index ), this, ReturnDoubleNotProbeReadingClass ) );
        return rowCache[ index ];
      }

      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to return the simpler object.  Otherwise we will return an object of Class ProbeReadingClass
    /// </summary>
        /// <returns> The value.</returns>
    public bool ReturnDoubleNotProbeReadingClass { get; set; }

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.IList" /> is read-only.
    /// </summary>
    /// <returns>
    /// true if the <see cref="T:System.Collections.IList" /> is read-only; otherwise, false.
    /// </returns>
    public bool IsReadOnly
    {
      // Reports not read-only even though every mutating member throws.
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.IList" /> has a fixed size.
    /// </summary>
    /// <returns>
    /// true if the <see cref="T:System.Collections.IList" /> has a fixed size; otherwise, false.
    /// </returns>
    public bool IsFixedSize
    {
      get { return false; }
    }

    #endregion IList Members

      #region IBindingList members

    /// <summary>
    /// Unsupported
    /// </summary>
        /// <returns> The value.</returns>
    public object AddNew()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// No indexes are used
    /// </summary>
    /// <param name="property">The property.</param>
    public void AddIndex( PropertyDescriptor property )
    {
    }

    /// <summary>
    /// Sorting Not Supported
    /// </summary>
    /// <param name="property">The property.</param>
    /// <param name="direction">The direction.</param>
    public void ApplySort( PropertyDescriptor property, ListSortDirection direction )
    {
    }

    /// <summary>
    /// Unsupported
    /// </summary>
    /// <param name="property">The property.</param>
    /// <param name="key">The key.</param>
    /// <returns>Nothing; always throws</returns>
    public int Find( PropertyDescriptor property, object key )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// No indexes are used
    /// </summary>
    /// <param name="property">The property.</param>
    public void RemoveIndex( PropertyDescriptor property )
    {
    }

    /// <summary>
    /// Sorting Not Supported
    /// </summary>
    public void RemoveSort()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets a value indicating whether objects can be added to the list using the <see cref="M:System.ComponentModel.IBindingList.AddNew" /> method.
    /// </summary>
        /// <returns> The value.</returns>
    public bool AllowNew
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether objects in the list can be edited.
    /// </summary>
        /// <returns> The value.</returns>
    public bool AllowEdit
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether objects can be removed from the list.
    /// </summary>
        /// <returns> The value.</returns>
    public bool AllowRemove
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether a <see cref="E:System.ComponentModel.IBindingList.ListChanged" /> event is raised when the list changes or an item in the list changes.
    /// </summary>
        /// <returns> The value.</returns>
    public bool SupportsChangeNotification
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a value indicating whether the list supports searching using the <see cref="M:System.ComponentModel.IBindingList.Find(System.ComponentModel.PropertyDescriptor,System.Object)" /> method.
    /// </summary>
        /// <returns> The value.</returns>
    public bool SupportsSearching
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the list supports sorting.
    /// </summary>
        /// <returns> The value.</returns>
    public bool SupportsSorting
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the list is sorted.
    /// </summary>
        /// <returns> The value.</returns>
    public bool IsSorted
    {
      get { return false; }
    }

    /// <summary>
    /// Gets the <see cref="T:System.ComponentModel.PropertyDescriptor" /> that is being used for sorting.
    /// </summary>
        /// <returns> The property.</returns>
    public PropertyDescriptor SortProperty
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Gets the direction of the sort.
    /// </summary>
        /// <returns> The direction.</returns>
    public ListSortDirection SortDirection
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Occurs when the list changes or an item in the list changes.
    /// </summary>
    public event ListChangedEventHandler ListChanged;

    #endregion

      #region ITypedList members

      /// <summary>
      /// Returns the name of the data table
      /// </summary>
      /// <param name="listAccessors">Ignored</param>
      /// <returns>The name of the data table</returns>
      public string GetListName( PropertyDescriptor[] listAccessors )
    {
      return ( typeof( DataTableProxyRow ).Name );
    }

    /// <summary>
    /// Returns the list of properties based on the columns from the document.
    /// </summary>
    /// <param name="listAccessors">Ignored</param>
    /// <returns>The list of properties based on the columns from the document.</returns>
    public PropertyDescriptorCollection GetItemProperties( PropertyDescriptor[] listAccessors )
    {
      if ( tableProperties != null )
        return tableProperties;
      List<PropertyDescriptor> myPDCollection = new List<PropertyDescriptor>();
      foreach ( IDataTableColumn columnName in theDocument.GetColumnNames() )
      {
        myPDCollection.Add( new DataProxyColumnPropertyDescriptor( columnName ) );
      }
      // Adds twelve synthetic columns named "-12" through "-1", each typed as ProbeReadingClass,
      // after the document's real columns.
      for ( int i = -12; i < 0; ++i )
      {
        myPDCollection.Add( new DataProxyColumnPropertyDescriptor( i ) );
      }

      // The result is cached, and only a column change notification clears it.
      tableProperties = new PropertyDescriptorCollection( myPDCollection.ToArray(), false );
      return tableProperties;
    }

      #endregion 

      #region Helper Methods

    /// <summary>
    /// Gets the probes which are a certain type.
    /// </summary>
    /// <param name="value">The value.</param>
        /// <returns>The list of probes</returns>
    public ReadOnlyCollection<int> GetProbesWhichAre( ProbeTypeClass value )
    {
      List<int> retValue = new List<int>();
      foreach ( IProbeInformation probe in theDocument.RequestListOfProbes() )
      {
        // Compares the probe's integer class with the enum's underlying value.
        if ( probe.ProbeTypeClass == (int)value )
        {
          int probeId = probe.iProbeID;
          retValue.Add( probeId );
        }
      }
      return new ReadOnlyCollection<int>( retValue );
    }
    #endregion

    #region IList<DataTableProxyRow> Members

    /// <summary>
    /// Determines the index of the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>Always -1</returns>
    public int IndexOf( DataTableProxyRow item )
    {
      return IndexOf( (object)item );
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="item">The item.</param>
    public void Insert( int index, DataTableProxyRow item )
    {
      Insert( index, (object)item );
    }

    DataTableProxyRow IList<DataTableProxyRow>.this[int index]
    {
      get
      {
        return (DataTableProxyRow)this[index];
      }
      set
      {
        // Always throws, because the indexer setter is unsupported.
        this[index] = value;
      }
    }

    /// <summary>
    /// This operation is not supported
    /// </summary>
    /// <param name="item">The item.</param>
    public void Add( DataTableProxyRow item )
    {
      Add( (object)item );
    }

    /// <summary>
    /// Determines whether the collection contains the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>Always false</returns>
    public bool Contains( DataTableProxyRow item )
    {
      return Contains( (object)item );
    }

    /// <summary>
    /// Removes the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>True</returns>
    public bool Remove( DataTableProxyRow item )
    {
      // Always throws NotSupportedException, so the return statement is never reached.
      Remove( (object)item );
      return true;
    }

    IEnumerator<DataTableProxyRow> IEnumerable<DataTableProxyRow>.GetEnumerator()
    {
      return new DataTableProxyEnumerator( this );
    }

    #endregion

  }

  /// <summary>
  /// Descriptor for a column
  /// </summary>
  internal sealed class DataProxyColumnPropertyDescriptor : PropertyDescriptor
  {
    private IDataTableColumn column;

    internal DataProxyColumnPropertyDescriptor( int itemID )
        : base( itemID.ToString( NumberFormatInfo.InvariantInfo ), null )
    {
      // Synthetic columns use the negative number as both the column id and the name.
      column = new FakeDataTableColumn( itemID );
    }

    internal DataProxyColumnPropertyDescriptor( IDataTableColumn dataColumn )
        : base( dataColumn.ColumnName, null )
    {
      column = dataColumn;
    }

    /// <summary>
    /// Column Descriptors
    /// </summary>
    /// <returns> The value.</returns>
    public override AttributeCollection Attributes
    {
      get
      {
        // ListBindable isn't true for arrays, even though they are for data binding purposes.
        if ( typeof( IList ).IsAssignableFrom( this.PropertyType ) )
        {
          // Adds ListBindable(false) to the attributes so that list-typed columns are not treated
          // as child lists.
          Attribute[] oldAttrs = base.Attributes.Cast<Attribute>().ToArray();
          Attribute[] newAttrs = new Attribute[oldAttrs.Length + 1];
          oldAttrs.CopyTo( newAttrs, 0 );
          newAttrs[ newAttrs.Length - 1 ] = new ListBindableAttribute( false );
          return new AttributeCollection( newAttrs );
        }
        else
        {
          return base.Attributes;
        }
      }
    }

    /// <summary>
    /// The Column
    /// </summary>
    internal IDataTableColumn Column
    {
      get { return column; }
    }

    /// <summary>
    /// When overridden in a derived class, gets the type of the component this property is bound to.
    /// </summary>
        /// <returns> The type.</returns>
    public override Type ComponentType
    {
      get
      {
        return typeof( DataTableProxyRow );
      }
    }

    /// <summary>
    /// Returns true
    /// </summary>
    public override bool IsBrowsable
    {
      get { return true; }
    }

    /// <summary>
    /// Returns true
    /// </summary>
    public override bool IsReadOnly
    {
      get { return true; }
    }

    /// <summary>
    /// Returns the type of the column
    /// </summary>
    /// <returns> The type.</returns>
    public override Type PropertyType
    {
      get { return column.ColumnType; }
    }

    /// <summary>
    /// Fake DataTableColumn
    /// </summary>
    private class FakeDataTableColumn : IDataTableColumn
    {
      private int columnID;
      private string columnName;
      private Type columnType;

      /// <summary>
      /// Sets up fake DataTableColumn
      /// </summary>
      /// <param name="value">The column value</param>
      internal FakeDataTableColumn( int value )
      {
        this.columnID = value;
        this.columnName = value.ToString( NumberFormatInfo.InvariantInfo );
        DataViewerPipelineCommon.Standard.ProbeReadingClass probeReader =
          new DataViewerPipelineCommon.Standard.ProbeReadingClass();
        // The column type comes from a new instance of ProbeReadingClass. The instance is used
        // only for its type.
        this.columnType = probeReader.GetType();
      }

      /// <summary>
      /// Column ID
      /// </summary>
      /// <returns> The value.</returns>
      public int ColumnId
      {
        get
        {
          return columnID;
        }
      }

      /// <summary>
      /// Column Name
      /// </summary>
      /// <returns> The value.</returns>
      public string ColumnName
      {
        get
        {
          return columnName;
        }
      }

      /// <summary>
      /// Columns type
      /// </summary>
      /// <returns> The type.</returns>
      public Type ColumnType
      {
        get
        {
          return columnType;
        }
      }
    }

    /// <summary>
    /// Returns false always
    /// </summary>
    /// <param name="component">The component.</param>
        /// <returns> The value.</returns>
    public override bool CanResetValue( object component )
    {
      return false;
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
        /// <returns> The hashcode</returns>
    public override int GetHashCode()
    {
      // Equality and the hash code both depend only on the column name. Two descriptors with the
      // same name are therefore interchangeable.
      return this.column.ColumnName.GetHashCode();
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The other.</param>
        /// <returns> Equality</returns>
    public override bool Equals( object other )
    {
        return other is DataProxyColumnPropertyDescriptor operand && operand.column.ColumnName == this.column.ColumnName;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="component">The component.</param>
        /// <returns> The value</returns>
        public override object GetValue( object component )
    {
      if ( component is DataTableProxyRow obj)
      {
        // Values are fetched by ColumnId, not by name. Synthetic columns therefore pass their
        // negative id.
        return obj[ column.ColumnId ];
      }

      if (component is RowDisplayWrapper obj2)
      {
        return obj2[ column.ColumnId ];
      }

        // Components that are not one of the two row types yield null.
        return null;
    }

    /// <summary>
    /// Resets the value.
    /// </summary>
    /// <param name="component">The component.</param>
    public override void ResetValue( object component )
    {
      ( (DataTableProxyRow)component )[ column.ColumnId ] = null;
    }

    /// <summary>
    /// Changes the value of the underlying item
    /// </summary>
    /// <param name="component">The component.</param>
    /// <param name="value">The new value of the collection.</param>
    public override void SetValue( object component, object value )
    {
      ( (DataTableProxyRow)component )[ column.ColumnId ] = value;
    }

    /// <summary>
    /// Returns false always
    /// </summary>
    /// <param name="component">The component.</param>
        /// <returns> The value.</returns>
        public override bool ShouldSerializeValue( object component )
    {
      return false;
    }
  }
}
