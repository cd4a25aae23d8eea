/*
 * Holds a gift consumable count and three integer init action codes, 0 to 2.
 */
using UnityEngine;
using LitJson;

public class GiftConsumables
{
    public int fc;
}

public class InitAction
{
    public const int INIT_ACTION_LEVELDATA = 0;
    public const int INIT_ACTION_INVITE = 1;
    public const int INIT_ACTION_RUNTIME = 2;
};
