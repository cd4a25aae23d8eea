/*
 * Holds two unsigned counters and two raw LitJson values as public fields.
 */
using UnityEngine;
using LitJson;

public class BestHandEverVariation
{
    public uint hw;
    public uint hp;
    public JsonData bpw;
    public JsonData bhe;
}
