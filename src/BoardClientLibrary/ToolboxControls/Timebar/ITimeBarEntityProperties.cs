/*
 * Contract that timebar entities implement: the finest interval level, conversions from string
 * codes to dates and date ranges, a dictionary lookup key with the next date, and minimum zoom and
 * selection spans.
 */
using System;
using System.Collections.Generic;
namespace BoardClientLibrary.ToolboxControls.Timebar {
  public interface ITimeBarEntityProperties {
    IntervalsType GetMaxDetail();
    DateTime GetDateTimeForSparkline(string dateTimeCode);
    Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode);
    KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date);
    TimeSpan GetMinZoomRange();
    TimeSpan GetMinSelectionRange();
  }
}
