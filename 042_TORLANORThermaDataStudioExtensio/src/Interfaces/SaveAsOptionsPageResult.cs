/*
 * Holds the choices for a save-as operation as bindable properties: target file name, whether to
 * save everything, a time window, ordering, and subsets of instruments, sensors and logs. Each
 * setter stores the new value and raises PropertyChanged with its own name only when the value
 * differs from the stored one. The constructor sets the file name without raising anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
   public class SaveAsOptionsPageResult : INotifyPropertyChanged
   {
      #region Constructors

      public SaveAsOptionsPageResult(string fileName)
      {
         // Assigns the field rather than the property, so no PropertyChanged is raised for the
         // initial name; every other option starts at its default: false, default DateTimeOffset,
         // or a null list.
         this.fileName = fileName;
      }

      #endregion

      #region Properties

      public string FileName
      {
         get => fileName;

         set
         {
            if (value != fileName)
            {
               fileName = value;
               OnPropertyChanged();
            }
         }
      }

      public bool SaveAll
      {
         get => saveAll;

         set
         {
            if (value == saveAll)
               return;

            saveAll = value;
            OnPropertyChanged();
         }
      }

      public DateTimeOffset StartTime
      {
         get => startTime;

         set
         {
            // DateTimeOffset inequality compares instants, so assigning 10:00 +01:00 over a stored
            // 09:00 +00:00 counts as unchanged: no event is raised and the stored offset stays
            // +00:00.
            if (value != startTime)
            {
               startTime = value;
               OnPropertyChanged();
            }
         }
      }

      public DateTimeOffset EndTime
      {
         get => endTime;

         set
         {
            if (value != endTime)
            {
               endTime = value;
               OnPropertyChanged();
            }
         }
      }

      public bool NewestToOldest
      {
         get => newestToOldest;

         set
         {
            if (value == newestToOldest)
               return;

            newestToOldest = value;
            OnPropertyChanged();
         }
      }

      public List<SerialKey> InstrumentSubSet
      {
         get => instrumentSubSet;

         set
         {
            // Lists are compared by reference: adding items to the current list raises no event,
            // while assigning a new list with the same items does.
            if (value == instrumentSubSet)
               return;

            instrumentSubSet = value;
            OnPropertyChanged();
         }
      }

      public List<SerialKey> SensorSubSet
      {
         get => sensorSubSet;
         set
         {
            if (value == sensorSubSet)
               return;

            sensorSubSet = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Each entry pairs an int key with two DateTime values; as with the other lists, only
      /// replacing the list instance triggers notification.
      /// </summary>
      public List<KeyValuePair<int, Tuple<DateTime, DateTime>>> LogsSubSet
      {
         get => logsSubSet;
         set
         {
            if (value == logsSubSet)
               return;

            logsSubSet = value;
            OnPropertyChanged();
         }
      }

      #endregion

      #region Methods

      /// <summary>
      /// CallerMemberName supplies the calling property's name, so the setters call this with no
      /// argument.
      /// </summary>
      [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion

      #region Variables

      private string fileName;
      private bool saveAll;
      private DateTimeOffset startTime;
      private DateTimeOffset endTime;
      private bool newestToOldest;
      private List<SerialKey> instrumentSubSet;
      private List<SerialKey> sensorSubSet;
      private List<KeyValuePair<int, Tuple<DateTime, DateTime>>> logsSubSet;

      #endregion

      #region Events

      public event PropertyChangedEventHandler PropertyChanged;

      #endregion
   }
}
