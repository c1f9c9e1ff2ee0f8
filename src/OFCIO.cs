/*
 * Converts game recordings between JSON text and a compact stored form: UTF-16 bytes,
 * GZip-compressed with Ionic.Zlib, then Base64. Saved recordings in PlayerPrefs under
 * "<mode>_recording" can be read raw or decoded, and demo recordings come uncompressed from
 * Resources.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Text;
using System;

public class OFCIO : MonoBehaviour {
    
    public static string ZipRecording(string json)
    {
        // Newlines are removed before compressing, so unzipped text comes back without them.
        json = json.Replace(Environment.NewLine, string.Empty);
        // Encoding.Unicode is UTF-16 little-endian; GetLocalRecording and Uncompress decode with
        // the same encoding.
        byte[] bytes = Encoding.Unicode.GetBytes(json);
        byte[] compressedBytes = GZipStream.CompressBuffer(bytes);
        string compressedJson = Convert.ToBase64String(compressedBytes);

        return compressedJson;
    }

    public static string GetLocalRecording(string gameMode)
    {
        var recording = PlayerPrefs.GetString(gameMode+"_recording", "null");
        // The text "null" is returned, not a null reference, when nothing is saved.
        if (recording == "null")
            return "null";
        byte[] compressedBytes = Convert.FromBase64String(recording);
        byte[] uncompressedBytes = GZipStream.UncompressBuffer(compressedBytes);
        return Encoding.Unicode.GetString(uncompressedBytes);
    }

    public static string GetLocalRecordingCompressed(string gameMode)
    {
        return PlayerPrefs.GetString(gameMode + "_recording", "null");
    }


    public static string GetDemoRecording(string gameMode)
    {
        TextAsset text = Resources.Load<TextAsset>("demos/"+gameMode);
        return text.text;
    }

    public static string Uncompress(string compressedString)
    {
        byte[] uncompressedBytes = GZipStream.UncompressBuffer(Convert.FromBase64String(compressedString));
        return Encoding.Unicode.GetString(uncompressedBytes);
    }
}
