/*
 * Wraps an event queue and the current session behind a lazily created shared instance for sending
 * analytics events. Initialize must run first: it stores the experiments and client version,
 * builds the queue from the configuration, flushes pending events and opens a session. Until then,
 * sends are dropped. Each session stamps the experiments and client version onto the events queued
 * under it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZenteNix.Analytics {
public class AnalyticsManager {
    private static AnalyticsManager _instance = null;
    
    public static AnalyticsManager Instance {
        get {
            if (_instance == null) {
                _instance = new AnalyticsManager();
            }
            
            return _instance;
        }
    }
    
    /// <summary>
    /// The empty default handler lets Initialize raise the event without a null check when nobody
    /// has subscribed.
    /// </summary>
    public event System.EventHandler InitializationFinished = delegate { };
    
    private IDictionary _experiments = null;
    private string _clientVersion = null;
    
    private EventQueue _queue = null;
    private SessionInfo _session = null;
    
    public AnalyticsManager() {
    }
    
    public SessionInfo CurrentSession { get { return _session; } private set { _session = value; } }
    public bool Initialized { get; private set; }
	
    public void Initialize(Configuration config, IDictionary experiments, string clientVersion) {
        // Only the first call takes effect; later calls return without changing experiments,
        // version or configuration.
        if (Initialized) {
            return;
        }
        
        Initialized = true;
        SystemSpecs.Initialize();
        
        // A null experiments argument becomes an empty dictionary, and a null or empty version
        // becomes "unknown".
        _experiments = experiments ?? (new Dictionary<string, object>());
        _clientVersion = string.IsNullOrEmpty(clientVersion) ? "unknown" : clientVersion;
        _queue = new EventQueue {
            Configuration = config
        };
        
        // Send any existing events off
        Flush();
        
        // Set up a new session
        RegenerateSession();
        
        InitializationFinished(this, System.EventArgs.Empty);
    }
    
    public void SendEvent(string eventName, float value = 1, IDictionary dataFields = null) {
        // Events sent before Initialize, or with a null or empty name, are dropped without error.
        if (_queue != null && !string.IsNullOrEmpty(eventName)) {
            // Sends an event
            _queue.Enqueue(_session, eventName, value, dataFields);
        }
    }
    
    public void SendStoredEvent(StorableEvent storedEvent) {
        if (_queue != null && storedEvent != null) {
            // Replays the event with its saved session, timestamp and index instead of the current
            // ones.
            _queue.Enqueue(storedEvent.Session, storedEvent.EventName, storedEvent.Value, storedEvent.DataFields, storedEvent.Timestamp, storedEvent.EventIndex);
        }
    }
    
    /// <summary>
    /// Needs a session, so Initialize or RegenerateSession must have run first.
    /// </summary>
    public StorableEvent CreateStoredEvent(string eventName, float value = 1, IDictionary dataFields = null) {
        return new StorableEvent {
            Session = _session,
            EventName = eventName,
            Value = value,
            DataFields = dataFields,
            Timestamp = (int)EventQueue.UtcNowTS,
            EventIndex = _session.NextEventIdx++
        };
    }
    
    public void Flush() {
        if (_queue != null) {
            _queue.Flush();
        }
    }
    
    public void RegenerateSession() {
        // The new session gets a fresh GUID but shares the same experiments dictionary and client
        // version.
        _session = new SessionInfo {
            SessionId = System.Guid.NewGuid().ToString(),
            Experiments = _experiments,
            ClientVersion = _clientVersion
        };
    }
}
}
