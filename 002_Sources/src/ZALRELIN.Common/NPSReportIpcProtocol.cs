/*
 * Defines a message format of string command and status constants and a message class holding a
 * command, generation number, status, reason and report context, with helpers that turn a message
 * into JSON and back using Json.NET.
 */
using Newtonsoft.Json;

namespace ZALRELIN.Common;

public static class NPSReportIpcProtocol
{
    public const int CopyDataId = 904;
    public const string Hello = "Hello";
    public const string UpdateContext = "UpdateContext";
    public const string Preload = "Preload";
    public const string Show = "Show";
    public const string Exit = "Exit";
    public const string Ack = "Ack";
    public const string Ready = "Ready";
    public const string Failed = "Failed";

    public static string Serialize(NPSReportIpcMessage message)
    {
        return JsonConvert.SerializeObject(message);
    }

    /// <summary>
    /// Returns null for input that is null, empty or longer than 65536 characters, without parsing
    /// it, so callers must check for a null message.
    /// </summary>
    public static NPSReportIpcMessage Deserialize(string value)
    {
        if (string.IsNullOrEmpty(value) || value.Length > 65536) {
            return null;
        }

        return JsonConvert.DeserializeObject<NPSReportIpcMessage>(value);
    }
}

/// <summary>
/// Every property has a public setter so Json.NET can fill the message when deserializing.
/// </summary>
public class NPSReportIpcMessage
{
    public string Command { get; set; }
    public int Generation { get; set; }
    public string Status { get; set; }
    public string Reason { get; set; }
    public NPSReportContext Context { get; set; }
}

public class NPSReportContext
{
    public int QuestionnaireId { get; set; }
    public string ProductVersion { get; set; }
    public string Language { get; set; }
    public string UserId { get; set; }
    public int UserType { get; set; }
    public string DeviceId { get; set; }
    public int ProductId { get; set; }
    public string Theme { get; set; }
    public double SamplingRate { get; set; }
}
