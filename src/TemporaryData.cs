/*
 * Holds the suspended raid record read from a server dictionary: the boss summary ID and a string
 * blob, both required keys.
 */
using System;
using System.Collections.Generic;
public class TemporaryData
{
    public int event_raid_boss_summaries_id;
    public string return_information_blob;

    public void init(Dictionary<string, object> data)
    {
        event_raid_boss_summaries_id = Convert.ToInt32(data["event_raid_boss_summaries_id"]);
        return_information_blob = (string)data["return_information_blob"];
    }
}
