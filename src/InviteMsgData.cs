/*
 * InviteMsgData wraps an array of invite strings; InviteMsg holds one invitation's game id, type,
 * inviter details and picture.
 */
using UnityEngine;

using LitJson;

public class InviteMsgData
{
    public string[] invites;

    public InviteMsgData()
    {
    }
}

public class InviteMsg
{
    public string gid;
    public bool pgame;
    public string gType;
    public string fname;
    public string lname;
    public string cid;
    public string invitedPic;
    public string inviterId;

    public InviteMsg()
    {
    }
}
