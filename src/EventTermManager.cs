using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using AW_GameTimeManager;
using AW_TableDefines;

// The terms of the events (point 1, drop 2, raid 3, legion 4) from the schedule list that the
// home screen loads: when each is announced and when it is held. It also remembers, per game day
// (which starts at GameTimeManager.CHANGE_HOUR), which held events have been opened once from
// home, so that each is opened by itself only on the first visit of the day.
public class EventTermManager
{
    public class EventTermData
    {
        public int id;
        public int event_type_masters_id;
        public int masters_id;
        public DateTime announce_open_datetime;
        public DateTime announce_close_datetime;
        public DateTime event_open_datetime;
        public DateTime event_close_datetime;
    }

    private const string FIRST_SHOW_KEY = "EVENT_FIRST_SHOW_{0}_{1}";

    private static EventTermManager instance;

    public static EventTermManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventTermManager();
            }
            return instance;
        }
    }

    private List<EventTermData> terms = new List<EventTermData>();

    // Takes the event_term_masters rows of the schedule list, replacing those held before.
    public void Init(List<object> data)
    {
        terms = new List<EventTermData>();
        if (data == null)
        {
            return;
        }
        foreach (var row in data)
        {
            var d = row as Dictionary<string, object>;
            if (d == null)
            {
                continue;
            }
            var term = new EventTermData();
            term.id = ToInt(d, EV_RAID_TERM_MASTER_DEFINE.ID);
            term.event_type_masters_id = ToInt(d, EV_RAID_TERM_MASTER_DEFINE.EVENT_TYPE_MASTERS_ID);
            term.masters_id = ToInt(d, EV_RAID_TERM_MASTER_DEFINE.MASTERS_ID);
            term.announce_open_datetime = ToDate(d, EV_RAID_TERM_MASTER_DEFINE.ANNOUNCE_OPEN_DATE);
            term.announce_close_datetime = ToDate(d, EV_RAID_TERM_MASTER_DEFINE.ANNOUNCE_CLOSE_DATE);
            term.event_open_datetime = ToDate(d, EV_RAID_TERM_MASTER_DEFINE.EVENT_OPEN_DATE);
            term.event_close_datetime = ToDate(d, EV_RAID_TERM_MASTER_DEFINE.EVENT_CLOSE_DATE);
            terms.Add(term);
        }
    }

    // The term of one event, or null when the schedule has none.
    public EventTermData GetEventTerm(int type, int mastersId)
    {
        return terms.FirstOrDefault(t => t.event_type_masters_id == type && t.masters_id == mastersId);
    }

    public EventTermData GetEventTerm(AW_Form.EventForm.Form type, int mastersId)
    {
        return GetEventTerm((int)type, mastersId);
    }

    // The events being held now that have not been opened from home today, by event type (only
    // types with at least one such event).
    public Dictionary<int, List<int>> GetFirstShow()
    {
        var result = new Dictionary<int, List<int>>();
        string today = Today();
        foreach (var term in terms.OrderBy(t => t.event_type_masters_id).ThenBy(t => t.event_open_datetime))
        {
            if (!IsHeld(term))
            {
                continue;
            }
            if (PlayerPrefs.GetString(string.Format(FIRST_SHOW_KEY, term.event_type_masters_id, term.masters_id), string.Empty) == today)
            {
                continue;
            }
            List<int> ids;
            if (!result.TryGetValue(term.event_type_masters_id, out ids))
            {
                ids = new List<int>();
                result.Add(term.event_type_masters_id, ids);
            }
            ids.Add(term.masters_id);
        }
        return result;
    }

    // Notes that an event has been opened from home today.
    public void setFirstShow(int type, int mastersId)
    {
        PlayerPrefs.SetString(string.Format(FIRST_SHOW_KEY, type, mastersId), Today());
        PlayerPrefs.Save();
    }

    // The events in their announcement period now, the latest to open first.
    public List<EventTermData> GetAnounceSortData()
    {
        var time = GameTimeManager.Instance;
        return terms
            .Where(t => time.EventStartCheck(t.announce_open_datetime) && !time.EventEndCheck(t.announce_close_datetime))
            .OrderByDescending(t => t.event_open_datetime)
            .ThenBy(t => t.event_type_masters_id)
            .ToList();
    }

    private static bool IsHeld(EventTermData term)
    {
        var time = GameTimeManager.Instance;
        return time.EventStartCheck(term.event_open_datetime) && !time.EventEndCheck(term.event_close_datetime);
    }

    private static string Today()
    {
        DateTime now = GameTimeManager.Instance.Now;
        TimeSpan shift = TimeSpan.FromHours(GameTimeManager.CHANGE_HOUR);
        DateTime day = now.Ticks >= shift.Ticks ? now - shift : now;
        return day.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    private static int ToInt(Dictionary<string, object> d, string key)
    {
        object v;
        return d.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v) : 0;
    }

    private static DateTime ToDate(Dictionary<string, object> d, string key)
    {
        object v;
        if (!d.TryGetValue(key, out v) || v == null)
        {
            return DateTime.MinValue;
        }
        DateTime date;
        if (DateTime.TryParseExact(v.ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return date;
        }
        return DateTime.TryParse(v.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
    }
}
