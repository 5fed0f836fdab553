using System;
using System.Collections;

namespace ElleLix.HistClient.Util
{
   /// <summary>A time zone, with its changes between standard and daylight time.</summary>
   public class aaTimeZone
   {
      /// <summary>Registry key (under HKEY_LOCAL_MACHINE) of the machine's current time zone.</summary>
      public const string TimeZoneInformationRegistryPath = @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";

      private readonly TimeZoneInfo m_zone;

      public aaTimeZone(TimeZoneInfo zone)
      {
         m_zone = zone;
      }

      public string RegistryName
      {
         get { return m_zone.Id; }
      }

      public string DisplayName
      {
         get { return m_zone.DisplayName; }
      }

      public string StandardName
      {
         get { return m_zone.StandardName; }
      }

      public DateTime FromUtc(DateTime utc)
      {
         return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Unspecified), m_zone);
      }

      /// <summary>
      /// Splits a local time range at the zone's changes: one aaTimeZoneRange per stretch of one
      /// UTC offset (minutes).
      /// </summary>
      public ArrayList ConvertToRanges(DateTime startTime, DateTime endTime)
      {
         ArrayList ranges = new ArrayList();
         DateTime start = startTime;
         int offset = Offset(start);
         for (DateTime hour = start.Date.AddHours(start.Hour + 1); hour < endTime; hour = hour.AddHours(1))
         {
            int next = Offset(hour);
            if (next != offset)
            {
               ranges.Add(new aaTimeZoneRange(offset, start, hour));
               start = hour;
               offset = next;
            }
         }
         ranges.Add(new aaTimeZoneRange(offset, start, endTime));
         return ranges;
      }

      private int Offset(DateTime local)
      {
         return (int)m_zone.GetUtcOffset(DateTime.SpecifyKind(local, DateTimeKind.Unspecified)).TotalMinutes;
      }
   }

   /// <summary>A local time range of one UTC offset (minutes).</summary>
   public class aaTimeZoneRange
   {
      public readonly int Offset;
      public readonly DateTime Start;
      public readonly DateTime End;

      public aaTimeZoneRange(int offset, DateTime start, DateTime end)
      {
         Offset = offset;
         Start = start;
         End = end;
      }
   }

   /// <summary>The machine's time zones.</summary>
   public class aaTimeZoneList
   {
      public aaTimeZone LocalTimeZone
      {
         get { return new aaTimeZone(TimeZoneInfo.Local); }
      }

      /// <summary>The zone of that id, standard name or display name; null when the machine has none.</summary>
      public aaTimeZone GetTimeZoneByRegistryName(string registryName)
      {
         foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
         {
            if (string.Equals(zone.Id, registryName, StringComparison.OrdinalIgnoreCase)
               || string.Equals(zone.StandardName, registryName, StringComparison.OrdinalIgnoreCase)
               || string.Equals(zone.DisplayName, registryName, StringComparison.OrdinalIgnoreCase))
               return new aaTimeZone(zone);
         }
         return null;
      }
   }
}
