/*
 * Plain data class holding a single public string field.
 */
using UnityEngine;

public class Player
{
    public string AIJson;
}
