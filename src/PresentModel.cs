// One present in the present box, from the present list answer (keys of
// AW_TableDefines.USER_PRESENT_DEFINE): what it holds (item type, master id, quantity), the message
// it came with and until when it can be taken. count_limit is set by the list screen when taking it
// would go over what the player may hold.
using System;
using System.Collections.Generic;
using P = AW_TableDefines.USER_PRESENT_DEFINE;

public class PresentModel : Model
{
    public int id;
    public int item_type_masters_id;
    public int masters_id;
    public int quantity;
    public int card_level;
    public int card_skill_level;
    public int present_message_masters_id;
    public string message = string.Empty;
    public string close_datetime = string.Empty;
    public bool count_limit;

    public PresentModel()
    {
    }

    public PresentModel(Dictionary<string, object> data, Dictionary<int, string> messages)
    {
        id = ToInt(data, P.ID);
        item_type_masters_id = ToInt(data, P.ITEM_TYPE_MASTERS_ID);
        masters_id = ToInt(data, P.MASTERS_ID);
        quantity = ToInt(data, P.QUANTITY);
        card_level = ToInt(data, P.CARD_LEVEL);
        card_skill_level = ToInt(data, P.CARD_SKILL_LEVEL);
        present_message_masters_id = ToInt(data, P.PRESENT_MESSAGE_MASTERS_ID);
        if (messages != null && messages.ContainsKey(present_message_masters_id))
        {
            message = messages[present_message_masters_id];
        }
        object close;
        if (data.TryGetValue(P.CLOSE_DATETIME, out close) && close != null)
        {
            // A date comes either as text or as {"date": "..."}, as the other answers send it.
            var date = close as Dictionary<string, object>;
            close_datetime = date != null && date.ContainsKey("date") ? Convert.ToString(date["date"]) : Convert.ToString(close);
        }
    }

    private static int ToInt(Dictionary<string, object> data, string key)
    {
        object value;
        return data.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
    }
}
