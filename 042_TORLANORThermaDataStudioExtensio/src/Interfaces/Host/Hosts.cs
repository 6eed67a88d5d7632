/*
 * Event argument types that carry a document Guid, a control Guid, a sensor key or a batch of
 * readings from a sender to its handlers; each is filled once by its constructor and is read-only
 * afterwards.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Host
{
   public class BatchOfDataEventArgs : EventArgs
   {
      public BatchOfDataEventArgs(Guid documentID, List<HistoricReading> readings)
      {
         DocumentID = documentID;
         // The caller's list is stored by reference, not copied, so later changes to that list
         // show through Readings; the read-only type only stops handlers from changing it through
         // this property.
         Readings = readings;
      }

      public Guid DocumentID
      {
         get; private set;
      }

      public IReadOnlyList<HistoricReading> Readings { get; }
   }

   public class ControlEventArgs : EventArgs
   {
      public ControlEventArgs(Guid value)
      {
         ControlID = value;
      }

      public Guid ControlID
      {
         get; private set;
      }
   }

   public class DocumentAndSensorEventArgs : EventArgs
   {
      public DocumentAndSensorEventArgs(Guid documentID, SerialKey sensorID)
      {
         DocumentID = documentID;
         SensorID = sensorID;
      }

      public Guid DocumentID
      {
         get; private set;
      }

      public SerialKey SensorID
      {
         get; private set;
      }
   }
}
