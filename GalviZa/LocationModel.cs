/*
 * Holds an enabled flag and a timestamped latitude and longitude reading.
 */
using System;

class LocationModel
{
    public bool IsEnable { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}
