/*
 * Plain record of one chat entry: sender uid, name and message text.
 */
using UnityEngine;

public class ChatHistoryData
{
    public string uid;
    public string name;
    public string msg;
}
