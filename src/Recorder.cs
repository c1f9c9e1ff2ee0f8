/*
 * Records the local player's actions as events. Each event carries the number of fixed steps since
 * the previous one. FixedUpdate counts the steps; RecordEvent stores that count and resets it, so
 * Playback can replay by counting the same gaps down. Save writes the events with seed, suit,
 * rocket and perk as JSON. Recording holds the list and converts it to and from an array of "ts",
 * "t" and optional "data".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Recorder : MonoBehaviour
{

	Recording recording;

	/// <summary>
	/// Fixed steps since the last recorded event.
	/// </summary>
	int timeSteps;

	void Start () {
        recording = new Recording();
	}
	
	void FixedUpdate () {
	    timeSteps += 1;
	}

    public void RecordJump(Vector2 jumpAngle)
    {
        var x = Math.Round(jumpAngle.x, 6);
        var y = Math.Round(jumpAngle.y, 6);

        var obj = new JObject
        {
            {"a", new JObject
                {
                    {"x", x},
                    {"y", y}
                }
            }
        };
        RecordEvent(Recording.EventType.Jump, obj);
    }

    public void RecordStopJump()
    {
        RecordEvent(Recording.EventType.StopJump, null);
    }

    public void RecordFlip()
    {
        RecordEvent(Recording.EventType.Flip, null);
    }

    public void RecordSurface(int gridX, int gridY, int sqrNode, float normalizedParameter, float acceleration, float landingLerp, float landValue, Vector2 up, JObject debugObj)
	{
        // Each field is rounded to its own number of decimals, so a landValue of 0.26 is saved as
        // 0.3.
        var round7Val = Math.Round(normalizedParameter, 7);
        var round6Val = Math.Round(acceleration, 6);
	    var round4Val = Math.Round(landingLerp, 4);
	    var round1Val = Math.Round(landValue, 1);
        var round4XVal = Math.Round(up.x, 4);
        var round4YVal = Math.Round(up.y, 4);

	    var obj = new JObject
	    {
	        {"x", gridX},
            {"y", gridY},
            { "n", sqrNode },
	        {"p", round7Val},
	        {"a", round6Val},
	        {"l", round4Val},
            { "lv", round1Val },
	        {"up",
	            new JObject
	            {
	                {"x", round4XVal},
	                {"y", round4YVal}
	            }
	        }
	    };
        RecordEvent(Recording.EventType.Surface, obj);
	}

	public void RecordDeath()
	{
        RecordEvent(Recording.EventType.Die, null);
	}

    void RecordEvent(Recording.EventType type, JObject data)
    {
        recording.RecordEvent(timeSteps, type, data);
        // Resets after every event, so two events in one step give the second a gap of 0, which
        // Playback runs at once.
        timeSteps = 0;
    }

    public string Save(int suit, int rocket, int perk)
    {
		var obj = new JObject();
		obj.Add("seed", Game.Seed);
		obj.Add("suit", suit);
		obj.Add("rocket", rocket);
		obj.Add("perk", perk);
		// Saving does not clear the events, so Die can call Save twice and get the same list.
		obj.Add("recording", recording.Serialize());

        return obj.ToString();
    }



}

public class Recording
{
    /// <summary>
    /// Types are saved as their integer values, so changing this order changes the meaning of saved
    /// recordings.
    /// </summary>
    public enum EventType {Jump, StopJump, Flip, Surface, Die}
    public class RecordingEvent
    {
        public int TimeSteps;
        public EventType Type;
        public JObject Data;
    }
    public List<RecordingEvent> RecordedEvents;

    public Recording()
    {
        RecordedEvents = new List<RecordingEvent>();
    }

    public void RecordEvent(int ts, EventType eventType, JObject data)
    {
        var newEvent = new RecordingEvent
        {
            TimeSteps = ts,
            Type = eventType,
            Data = data
        };
        RecordedEvents.Add(newEvent);
    }

    public void DeSerialize(JArray json)
    {
        foreach (var token in json)
        {
            var newEvent = new RecordingEvent
            {
                TimeSteps = token["ts"].Value<int>(),
                Type = (EventType) token["t"].Value<int>()
            };
            var data = token["data"];
            // An event without "data" keeps Data as null, matching Serialize, which leaves the key
            // out.
            if (data != null)
            {
				newEvent.Data = (JObject)data;
            }
            RecordedEvents.Add(newEvent);
        }
    }

    public JArray Serialize()
    {
        var arr = new JArray();
        foreach (var recordedEvent in RecordedEvents)
        {
            var eventJson = new JObject
            {
                { "ts", recordedEvent.TimeSteps }, 
                { "t", (int) recordedEvent.Type }
            };
            if(recordedEvent.Data != null) eventJson.Add("data", recordedEvent.Data);

            arr.Add(eventJson);
        }
        return arr;
    }



}
