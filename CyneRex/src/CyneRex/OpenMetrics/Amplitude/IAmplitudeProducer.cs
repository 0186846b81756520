/*
 * Contract for sending one named event with read-only properties.
 */
using System.Collections.Generic;

namespace CyneRex.OpenMetrics.Amplitude;

public interface IAmplitudeProducer
{
    void SendMessage(string eventType, IReadOnlyDictionary<string, object> eventProperties);
}
