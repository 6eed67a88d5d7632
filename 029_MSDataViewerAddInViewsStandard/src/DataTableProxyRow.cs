/*
 * Wraps one IDataTableRow so a list control can bind to it as a custom type descriptor whose
 * properties come from the owning DataTableProxyCollection. The int indexer turns each stored
 * value into a typed object through ReconstituteObject and caches it per index, so repeated reads
 * skip parsing. Negative indexes from -1 to -12 give per-row statistics over the collection's
 * temperature, humidity and voltage probes. Each group is computed once and held in the cache
 * fields. The returnDouble flag decides whether probe readings come back as doubles or as
 * ProbeReadingClass objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using MSDataViewer.AddInViews.Standard;

using DataViewerPipelineCommon.Standard;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// This structure is the acutal object you see when you display a list.
    /// As such it needs to be a custom type descriptor, with an indexing system
    /// 
    /// </summary>
    public class DataTableProxyRow : System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// The actual data item is stored here.
        /// </summary>
        private IDataTableRow proxyRow;

        // The collection this belongs to.
        private DataTableProxyCollection theProxy;

        // Maintained as items are returned to save load;
        private ConcurrentDictionary<int, object> mapOfReturnedValues;

        /// <summary>
        /// Set once in the constructor; when true, probe readings come back as doubles instead of
        /// ProbeReadingClass objects, except in the statistics, which always work on the objects.
        /// </summary>
        private bool returnDouble;

        #region statistics cached fields
        /// <summary>
        /// Each group of three stays null until its statistics are first computed, and then holds
        /// the max, min and average for this row.
        /// </summary>
        private decimal? cacheTempMax;
        private decimal? cacheTempMin;
        private decimal? cacheTempAve;

        private decimal? cacheHumidityMax;
        private decimal? cacheHumidityMin;
        private decimal? cacheHumidityAve;

        private decimal? cacheVoltageMax;
        private decimal? cacheVoltageMin;
        private decimal? cacheVoltageAve;
        #endregion
        /// <summary>
        /// Construct a proxy row
        /// </summary>
        /// <param name="row">the actual data item</param>
        /// <param name="returnDoubleNotProbeReadingClass">True only if you want to get a Double as a result, False for Decimal</param>
        public DataTableProxyRow(IDataTableRow row, DataTableProxyCollection theProxy, bool returnDoubleNotProbeReadingClass)
        {
            this.proxyRow = row;
            this.theProxy = theProxy;
            this.mapOfReturnedValues = new ConcurrentDictionary<int, object>();
            this.returnDouble = returnDoubleNotProbeReadingClass;
        }

        public int RowId
        {
            get
            {
                return this.proxyRow.RowId;
            }
        }

        public object this[int index]
        {
            get
            {
                object r;
                // A hit returns whatever was cached, including a null, so an index that is read
                // again is not reconstituted again.
                if (this.mapOfReturnedValues.TryGetValue(index, out r))
                    return r;

                // A row built without data yields null for every index, and nothing is cached.
                if (this.proxyRow == null)
                    return null;

                // Negative indexes are statistics columns, so -3 is the temperature average; zero
                // and up are plain columns decoded in this row's mode.
                object res = index < 0 ? GetStatisticsAnswer(index) : ReconstituteObject(this.proxyRow[index], this.returnDouble);

                // TryAdd keeps the first stored value if two threads compute the same index.
                this.mapOfReturnedValues.TryAdd(index, res);

                return res;
            }
            // Writes through the indexer are discarded, so the row is read-only to bindings.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Indexes -1 to -4 cover temperature, -5 to -8 humidity and -9 to -12 voltage, each group
        /// as max, min, average and range (max minus min). For temperatures 20.5, 22.0 and 21.0
        /// they give 22.0, 20.5, about 21.17 and 1.5. Every value is reading plus offset, and the
        /// returned object has Offset 0, so its reading plus offset equals the statistic. An index
        /// below -12 matches no group and returns the object with Reading left at its default.
        /// </summary>
        private ProbeReadingClass GetStatisticsAnswer(int index)
        {
            var result = new ProbeReadingClass() { Offset = 0M };

            if (index <= -1 && index >= -4)
            {
                if (this.cacheTempMax == null)
                {
                    // Min starts at the largest decimal and max at the smallest, so the first
                    // reading replaces both.
                    decimal lowVal = decimal.MaxValue;
                    decimal largeVal = decimal.MinValue;
                    decimal agg = 0M;
                    int count = 0;
                    // Probe columns are rebuilt here as reading objects whatever the row's mode,
                    // so they pass the pattern check and are counted.
                    foreach (var probeId in this.theProxy.GetProbesWhichAre(ProbeTypeClass.Temperature))
                    {
                        // Columns that are null, DBNull, or text that is not a probe reading fail
                        // the pattern check and are neither summed nor counted.
                        if (ReconstituteObject(this.proxyRow[probeId], false) is ProbeReadingClass pReading)
                        {
                            var r = (decimal)(pReading.Reading + pReading.Offset);
                            if (r < lowVal)
                                lowVal = r;
                            if (r > largeVal)
                                largeVal = r;
                            agg += r;
                            count++;
                        }
                    }
                    // When the group has no readings, null is returned and the cache stays empty.
                    // The int indexer stores that null, so the row keeps answering null for that
                    // index.
                    if (count > 0)
                    {
                        this.cacheTempMax = largeVal;
                        this.cacheTempMin = lowVal;
                        this.cacheTempAve = agg / count;
                    } else
                    {
                        return null;
                    }
                }
                if (index == -1)
                    result.Reading = this.cacheTempMax.Value;
                if (index == -2)
                    result.Reading = this.cacheTempMin.Value;
                if (index == -3)
                    result.Reading = this.cacheTempAve.Value;
                // The range is taken from the cached max and min, so it is never negative.
                if (index == -4)
                    result.Reading = (decimal)(this.cacheTempMax - this.cacheTempMin);
            }

            // Humidity repeats the temperature steps over its own probes and cache fields.
            if (index <= -5 && index >= -8)
            {
                if (this.cacheHumidityMax == null)
                {
                    decimal lowVal = decimal.MaxValue;
                    decimal largeVal = decimal.MinValue;
                    decimal agg = 0M;
                    int count = 0;
                    foreach (var probeId in this.theProxy.GetProbesWhichAre(ProbeTypeClass.Humidity))
                    {
                        if (ReconstituteObject(this.proxyRow[probeId], false) is ProbeReadingClass pReading)
                        {
                            var r = (decimal)(pReading.Reading + pReading.Offset);
                            if (r < lowVal)
                                lowVal = r;
                            if (r > largeVal)
                                largeVal = r;
                            agg += r;
                            count++;
                        }
                    }
                    if (count > 0)
                    {
                        this.cacheHumidityMax = largeVal;
                        this.cacheHumidityMin = lowVal;
                        this.cacheHumidityAve = agg / count;
                    } else
                    {
                        return null;
                    }
                }
                if (index == -5)
                    result.Reading = this.cacheHumidityMax.Value;
                if (index == -6)
                    result.Reading = this.cacheHumidityMin.Value;
                if (index == -7)
                    result.Reading = this.cacheHumidityAve.Value;
                if (index == -8)
                    result.Reading = (decimal)(this.cacheHumidityMax - this.cacheHumidityMin);
            }

            // Voltage follows the same steps with the voltage probes and cache fields.
            if (index <= -9 && index >= -12)
            {
                if (this.cacheVoltageMax == null)
                {
                    decimal lowVal = decimal.MaxValue;
                    decimal largeVal = decimal.MinValue;
                    decimal agg = 0M;
                    int count = 0;
                    foreach (var probeId in this.theProxy.GetProbesWhichAre(ProbeTypeClass.Voltage))
                    {
                        if (ReconstituteObject(this.proxyRow[probeId], false) is ProbeReadingClass pReading)
                        {
                            var r = (decimal)(pReading.Reading + pReading.Offset);
                            if (r < lowVal)
                                lowVal = r;
                            if (r > largeVal)
                                largeVal = r;
                            agg += r;
                            count++;
                        }
                    }
                    if (count > 0)
                    {
                        this.cacheVoltageMax = largeVal;
                        this.cacheVoltageMin = lowVal;
                        this.cacheVoltageAve = agg / count;
                    } else
                    {
                        return null;
                    }
                }
                if (index == -9)
                    result.Reading = this.cacheVoltageMax.Value;
                if (index == -10)
                    result.Reading = this.cacheVoltageMin.Value;
                if (index == -11)
                    result.Reading = this.cacheVoltageAve.Value;
                if (index == -12)
                    result.Reading = (decimal)(this.cacheVoltageMax - this.cacheVoltageMin);
            }

            return result;
        }

        /// <summary>
        /// Turns a stored string value back into an object by its recorded type. DBNull becomes
        /// null, and strings starting with PRC| in any case are parsed as probe readings. DateTime
        /// comes from a ToBinary long, decimal is parsed in invariant culture, and a
        /// ProbeReadingClass type is parsed from its text. Any other type gives null. In double
        /// mode every probe reading comes back as a double.
        /// </summary>
        public static object ReconstituteObject(IDataTableRowValue value, bool returnDouble)
        {
            if (value == null)
                return null;

            if (value.ItemType == typeof(System.DBNull))
                return null;

            // Strings are handled before Activator.CreateInstance, which would throw for string
            // because it has no parameterless constructor.
            if (value.ItemType == typeof(string))
            {
                if (value.ItemValue.StartsWith("PRC|", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (returnDouble)
                    {
                        object pr = ProbeReadingClass.Parse(value.ItemValue);
                        if (pr is ProbeReadingClass p)
                        {
                            // A parsed reading becomes the double of reading plus offset, so 20.0
                            // with offset 0.5 gives 20.5.
                            return (double)(p.Reading + p.Offset);
                        }
                        // Any other parse result is unboxed as a double, which only succeeds if
                        // Parse returned a boxed double.
                        return (double)pr;
                    }
                    else
                    {
                        return ProbeReadingClass.Parse(value.ItemValue);
                    }
                }
                return value.ItemValue;
            }
            // A default instance is created only to test the recorded type with the is checks
            // below.
            var res = Activator.CreateInstance(value.ItemType);

            // The text holds the long from DateTime.ToBinary, so kind and ticks are restored
            // together.
            if (res is DateTime)
                return DateTime.FromBinary(long.Parse(value.ItemValue, System.Globalization.CultureInfo.InvariantCulture));
            if (res is decimal)
                return decimal.Parse(value.ItemValue, System.Globalization.CultureInfo.InvariantCulture);
            if (res is ProbeReadingClass)
            {
                if (returnDouble)
                {
                    // Converted through ProbeReadingClass's own conversion to double.
                    return (double)((ProbeReadingClass.Parse(value.ItemValue)) as ProbeReadingClass);
                }
                else
                {
                    return ProbeReadingClass.Parse(value.ItemValue);
                }
            }

            return null;
        }

        /// <summary>
        /// Lookups by column name are decoded on every read and are not cached, unlike the int
        /// indexer.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return ReconstituteObject(this.proxyRow[name], this.returnDouble);
            }
            set
            {
            }
        }

        public override string ToString()
        {
            // simply call being the property at column 0.
            return this[0].ToString();
        }

        /// <summary>
        /// Only the property members carry data; attributes are empty, and the other descriptor
        /// members return null or empty collections.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return new AttributeCollection(null);
        }

        public string GetClassName()
        {
            return null;
        }

        public string GetComponentName()
        {
            return null;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(default(EventDescriptor[]));
        }

        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(default(EventDescriptor[]));
        }

        /// <summary>
        /// Every row returns the collection's descriptors, so all rows share one column set; the
        /// attribute filter is ignored.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return this.theProxy.GetItemProperties(null);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Returning this row makes each descriptor act on this instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Reads the probe's reading straight from the wrapped row and bypasses the cache; null
        /// stays null, and double mode converts the value.
        /// </summary>
        public object GetReadingForProbe(int p)
        {
            var result = this.proxyRow.GetReadingForProbe(p);

            if (result == null)
                return null;

            if (returnDouble)
                return (double)result.Value;
            return result.Value;
        }
    }
}
