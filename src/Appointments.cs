/*
 * Tracks per-key cooldown deadlines, each stored as a UTC DateTime, and persists them through the
 * game save. Fulfill sets a deadline to now plus the cooldown, and then raises Modified. Awake
 * wires Modified to MarkDirty, so a fulfilled appointment is flagged for saving. The cooldown
 * comes from a runtime configuration "H:M:S" string when one parses, and otherwise from the
 * inspector fields. Serialize stores each deadline's ticks as a string under its Key, and
 * Deserialize reads them back.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
///     Component which makes use of game saves to track the play/timing cooldowns on various
///     features.  Deserialization can be used to load history from a previous run of the game.
/// </summary>
public class Appointments : GameSerializableComponent
{
    /// <summary>
    /// Lookup returns the first entry with a matching Key. Duplicate keys overwrite each other in
    /// Serialize, and they load the same saved time.
    /// </summary>
    public Appointment[] Entries;

    /// <summary>
    ///     Defines an expected amount of cooldown, saves the game each time the appointment is updated.
    /// </summary>
    [Serializable]
    public class Appointment
    {
        public string Key;

        /// <summary>
        /// A deadline in the past, including the default value, means the cooldown is over.
        /// </summary>
        public DateTime Time;

        public int CooldownHours;
        public int CooldownMinutes;
        public int CooldownSeconds;

        public string ServerOverrideKey;

        public Action Modified { get; set; }

        public TimeSpan TimeRemaining
        {
            get
            {
                // If Time is 10:00:30 and now is 10:00:00, the result is 30 seconds. Once now
                // passes Time, the result is zero rather than negative.
                if (DateTime.UtcNow > Time)
                {
                    return TimeSpan.Zero;
                }

                return Time - DateTime.UtcNow;
            }
        }

        public string GetFormattedTimeRemaining(string format = "{0:D2}:{1:D2}:{2:D2}", TimeSpan timeOffset = default(TimeSpan))
        {
            TimeSpan offsetTime = TimeRemaining + timeOffset;
            // Only the Hours, Minutes and Seconds components are used, so whole days drop out: 26
            // hours remaining prints "02:00:00".
            return string.Format(format, offsetTime.Hours, offsetTime.Minutes, offsetTime.Seconds);
        }

        public TimeSpan Cooldown
        {
            get
            {
                if (!string.IsNullOrEmpty(ServerOverrideKey))
                {
                    string serverOverrideValue = PlayerSingleton.Get<RuntimeConfiguration>().GetValue(ServerOverrideKey, string.Empty);
                    if (!string.IsNullOrEmpty(serverOverrideValue))
                    {
                        string[] timespanSplit = serverOverrideValue.Split(':');
                        int hours;
                        int minutes;
                        int seconds;
                        // The value must be exactly three integer parts. "1:30:0" gives 1h30m, and
                        // "0:90:0" also gives 1h30m. Any other form falls back to the inspector
                        // fields.
                        if (timespanSplit.Length == 3 &&
                            int.TryParse(timespanSplit[0], out hours) &&
                            int.TryParse(timespanSplit[1], out minutes) &&
                            int.TryParse(timespanSplit[2], out seconds))
                        {
                            return new TimeSpan(hours, minutes, seconds);
                        }
                    }
                }

                return new TimeSpan(CooldownHours, CooldownMinutes, CooldownSeconds);
            }
        }

        public void Fulfill(long offsetTicks = 0)
        {
            // offsetTicks are 100-nanosecond units, so 10,000,000 extends the deadline by one
            // second. A negative value shortens it.
            Time = DateTime.UtcNow + Cooldown + new TimeSpan(offsetTicks);

            // Notify any listeners that this appointment has been updated.
            if (Modified != null)
            {
                Modified();
            }
        }
    }

    #region GameSerializableComponent

    public override string SerializationKey
    {
        get { return "appointments"; }
    }

    #endregion

    #region Convenience Methods

    /// <summary>
    ///     Start the cooldown of the appointment with the given key
    /// </summary>
    /// <param name="key">Key.</param>
    public void Fulfill(string key, long offsetTicks = 0)
    {
        Appointment apt = GetAppointmentByKey(key);
        // An unknown key is ignored silently.
        if (apt != null)
        {
            apt.Fulfill(offsetTicks);
        }
    }

    /// <summary>
    ///     Get the time remaining
    /// </summary>
    /// <param name="key">Key.</param>
    public TimeSpan GetTimeRemaining(string key)
    {
        Appointment apt = GetAppointmentByKey(key);
        if (apt != null)
        {
            return apt.TimeRemaining;
        }

        // An unknown key reads the same as a finished cooldown.
        return TimeSpan.Zero;
    }

    public string GetFormattedTimeRemaining(string key, string format = "{0:D2}:{1:D2}:{2:D2}")
    {
        Appointment apt = GetAppointmentByKey(key);
        if (apt != null)
        {
            return apt.GetFormattedTimeRemaining(format);
        }

        return string.Empty;
    }

    #endregion

    public Appointment GetAppointmentByKey(string key)
    {
        return Entries.FirstOrDefault(x => x.Key == key);
    }

    public void ClearAllAppointments()
    {
        foreach (Appointment appointment in Entries)
        {
            // Tick zero lies in the past, so every entry becomes available. Modified is not raised
            // here, which is why MarkDirty is called once below.
            appointment.Time = new DateTime(0, DateTimeKind.Utc);
        }

        MarkDirty();
    }

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serialized = new Dictionary<string, object>();

        foreach (Appointment entry in Entries)
        {
            // Stored as a decimal tick string, which Deserialize parses back with long.Parse.
            serialized[entry.Key] = entry.Time.Ticks.ToString();
        }

        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        foreach (Appointment entry in Entries)
        {
            // Entries missing from the save reset to tick zero, which counts as available.
            entry.Time = new DateTime();
            if (serialized.ContainsKey(entry.Key))
            {
                entry.Time = new DateTime(long.Parse(serialized[entry.Key] as string), DateTimeKind.Utc);
            }
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        foreach (Appointment appointment in Entries)
        {
            // Only entries present when Awake runs get the dirty hook.
            appointment.Modified += OnAppointmentModified;
        }
    }

    private void OnAppointmentModified()
    {
        MarkDirty();
    }

    #endregion
}
