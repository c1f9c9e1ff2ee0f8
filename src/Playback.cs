using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Playback : MonoBehaviour
{
	public GhostPlayer Ghost;
	Recording recording;

	int nextEventTimestepCountdown;
	Recording.RecordingEvent nextEvent;

	bool hasInitiated;

	public void Init(JArray json)
	{
		recording = new Recording();
		recording.DeSerialize(json);
		GetNextEvent();

		if (GameSettings.CurrentMode == GameMode.DontTouchGround)
		{
			hasInitiated = true;
		}
	}

    /// <summary>
    /// Consumes events from the front of the list. When the list is empty, the last event stays in
    /// nextEvent and the countdown stops, so that it is not run again.
    /// </summary>
    void GetNextEvent()
    {
        if (recording.RecordedEvents.Count < 1) { nextEventTimestepCountdown = int.MaxValue; return; }
        nextEvent = recording.RecordedEvents[0];
        nextEventTimestepCountdown = nextEvent.TimeSteps;
        recording.RecordedEvents.RemoveAt(0);
    }

	void FixedUpdate()
	{
		nextEventTimestepCountdown--;

		// TimeSteps counts the fixed steps since the previous event, so the countdown is reset for
		// each event.
		if (nextEventTimestepCountdown < 1)
		{
			ExecuteEvent();
		}
	}

	private void ExecuteEvent()
	{
		// Until the first surface or flip, other events are skipped, so the ghost starts only from
		// a defined state. DontTouchGround starts ready.
		if (hasInitiated || nextEvent.Type == Recording.EventType.Surface || nextEvent.Type == Recording.EventType.Flip)
		{
			switch (nextEvent.Type)
			{
				case Recording.EventType.Flip:
					Ghost.Flip();
					break;
				case Recording.EventType.Jump:
					var jumpAngleString = nextEvent.Data["a"].ToString();
					var jumpAngle = JsonConvert.DeserializeObject<Vector2>(jumpAngleString);
					Ghost.Jump(jumpAngle);
					break;
				case Recording.EventType.StopJump:
					Ghost.StopJump();
					break;
				case Recording.EventType.Surface:
					var data = nextEvent.Data;
                    var gridX = data.Value<int>("x");
                    var gridY = data.Value<int>("y");
                    var sqrNode = data.Value<int>("n"); // node index

					var normalizedParameter = data.Value<float>("p");
					var acceleration = data.Value<float>("a");
					var landingLerp = data.Value<float>("l");
                    var landValue = data.Value<float>("lv");
					var up = JsonConvert.DeserializeObject<Vector2>(data["up"].ToString());

					var debugObj = new JObject();

                    var square = Game.grid.GetSquareFromGridPosition(gridX, gridY);
                    // A missing square or a node index that is out of range skips the landing
                    // instead of throwing.
                    if(square != null && square.SpawnedNodes.Count > sqrNode){
                        var node = square.SpawnedNodes[sqrNode];
                         Ghost.Land(node, normalizedParameter, acceleration, landingLerp, landValue, up, debugObj);
                    }

					break;
				case Recording.EventType.Die:
					Ghost.Die();
					break;
			}

			if (!hasInitiated)
			{
				Ghost.gameObject.SetActive(true);
				hasInitiated = true;
			}

		}

        GetNextEvent();
        // Events recorded in the same step (TimeSteps 0) are run immediately, one after another.
        if (nextEvent.TimeSteps == 0 && recording.RecordedEvents.Count > 0) ExecuteEvent();
	}

    /// <summary>
    /// Subtracts event gaps until the remaining steps fall inside the next gap. The last event is
    /// never skipped: seeking past the end runs it at the next step.
    /// </summary>
    public void SetTimestep(int timesteps) {
        while(true){
            if (timesteps >= nextEvent.TimeSteps && recording.RecordedEvents.Count > 0){
                timesteps -= nextEvent.TimeSteps;
                GetNextEvent();
            }else{
                break;
            }
        }
        
        nextEventTimestepCountdown = nextEvent.TimeSteps - timesteps;
    }
}
