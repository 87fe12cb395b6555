/*
 * Plain data holder for a mission id, deck number, helper card id, wave number and category
 * string. The copy constructor duplicates every field, but only the id, wave and helper card have
 * properties.
 */
using UnityEngine;

class MissionStartModel : Model
{
    string category;
    long mission_id;
    long deck_no;
    int helperCardId;
    int resume_wave;

    public MissionStartModel(MissionStartModel origin) : base(origin)
    {
        // A null origin leaves all fields at their defaults.
        if (origin == null)
        {
            return;
        }
        category = origin.category;
        mission_id = origin.mission_id;
        deck_no = origin.deck_no;
        helperCardId = origin.helperCardId;
        resume_wave = origin.resume_wave;
    }

    public long MissionId
    {
        set { mission_id = value; }
        get { return mission_id; }
    }

    public int ResumeWave
    {
        set { resume_wave = value; }
        get { return resume_wave; }
    }

    public int HelperCardId
    {
        set { helperCardId = value; }
        get { return helperCardId; }
    }

}
