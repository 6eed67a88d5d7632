/*
 * Bindable record of a search hint: two Guids for the extension and the search, two display
 * strings and an array of strings to match. Each setter raises PropertyChanged, named through
 * CallerMemberName, only when the new value differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
   public class SearchToPlaceHint : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      public Guid ExtensionID
      {
         get => extensionID;
         set
         {
            if (value == extensionID)
               return;

            extensionID = value;
            OnPropertyChanged();
         }
      }

      public Guid UniqueSearchID
      {
         get => uniqueSearchID;
         set
         {
            if (value == uniqueSearchID)
               return;

            uniqueSearchID = value;
            OnPropertyChanged();
         }
      }

      public string DisplayLine1
      {
         get => displayLine1;
         set
         {
            // String == compares contents, so assigning an equal string from another source raises
            // no event, while null and an empty string count as different.
            if (value == displayLine1)
               return;

            displayLine1 = value;
            OnPropertyChanged();
         }
      }

      public string DisplayLine2
      {
         get => displayLine2;
         set
         {
            if (value == displayLine2)
               return;

            displayLine2 = value;
            OnPropertyChanged();
         }
      }

      public string[] StringsToMatch
      {
         get => stringsToMatch;
         set
         {
            // The array is compared by reference, so changing its elements in place raises
            // nothing; only assigning a different array instance notifies listeners.
            if (value == stringsToMatch)
               return;

            stringsToMatch = value;
            OnPropertyChanged();
         }
      }

      [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      private Guid extensionID;
      private Guid uniqueSearchID;
      private string displayLine1;
      private string displayLine2;
      private string[] stringsToMatch;
   }
}
