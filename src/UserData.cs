/*
 * Serializable player status record; user_id is a string, while exp and both stamina values are
 * floats.
 */
using System;

[Serializable]
public struct UserData
{
    public string user_id;
    public int level;
    public float exp;
    public float stamina; // ゲーム
    public float battlestamina; // 対戦
    public int battle_coins;
    public int battle_points;
    public int group;
    public int max_friend_request;

    
}
