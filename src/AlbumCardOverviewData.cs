/*
 * Holds one album entry parsed from an API dictionary: a card master id and a flag that marks the
 * card as new when it equals 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//カード図鑑の個別情報
public class AlbumCardOverviewData : Model
{
    public int card_masters_id;
    public int new_flag;

    public AlbumCardOverviewData()
    {
    }
    public override void init(Dictionary<string, object> data)
    {
        card_masters_id = Convert.ToInt32(data["card_masters_id"]);
        new_flag = Convert.ToInt32(data["new_flag"]);
    }

}
