/*
 * Checks that a Recording survives the path a mode's best run is saved by. Its events are
 * serialized beside a seed and perk, zipped into the mode's PlayerPrefs key, then read back
 * through OFCIO and deserialized into a fresh Recording.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests
{
    [Fact]
    public void ASavedRecordingUnzipsToTheSameEvents()
    {
        var recording = new Recording();
        // Time steps 12, 40, 3 and 7 are not in ascending order, so the index-by-index check below
        // also shows that events come back in recording order rather than sorted by time.
        recording.RecordEvent(12, Recording.EventType.Jump, new JObject { { "a", new JObject { { "x", 0.5 }, { "y", 0.8 } } } });
        recording.RecordEvent(40, Recording.EventType.StopJump, null);
        recording.RecordEvent(3, Recording.EventType.Surface, new JObject { { "x", 1 }, { "y", 2 }, { "n", 4 } });
        recording.RecordEvent(7, Recording.EventType.Die, null);
        var saved = new JObject { { "seed", 77 }, { "perk", 2 }, { "recording", recording.Serialize() } };

        // As LocalPlayer.Die keeps a mode's best run.
        PlayerPrefs.SetString("Zen_recording", OFCIO.ZipRecording(saved.ToString()));
        // Both read paths must agree: the plain getter equals uncompressing the raw stored string.
        Assert.Equal(OFCIO.GetLocalRecording("Zen"), OFCIO.Uncompress(OFCIO.GetLocalRecordingCompressed("Zen")));

        var loaded = JObject.Parse(OFCIO.GetLocalRecording("Zen"));
        Assert.Equal(77, loaded.Value<int>("seed"));
        var replayed = new Recording();
        replayed.DeSerialize((JArray)loaded["recording"]);

        Assert.Equal(4, replayed.RecordedEvents.Count);
        for (var i = 0; i < 4; i++)
        {
            Assert.Equal(recording.RecordedEvents[i].TimeSteps, replayed.RecordedEvents[i].TimeSteps);
            Assert.Equal(recording.RecordedEvents[i].Type, replayed.RecordedEvents[i].Type);
        }
        // An event recorded with null data stays null, while the nested object in the first event
        // survives intact.
        Assert.Null(replayed.RecordedEvents[1].Data);
        Assert.Equal(0.8, replayed.RecordedEvents[0].Data["a"].Value<double>("y"));
        Assert.Equal(4, replayed.RecordedEvents[2].Data.Value<int>("n"));
    }

    [Fact]
    public void AModeWithoutARecordingGivesNull()
    {
        PlayerPrefs.DeleteKey("NoFlip_recording");
        // A missing key yields the string "null", not a null reference.
        Assert.Equal("null", OFCIO.GetLocalRecording("NoFlip"));
    }
}
