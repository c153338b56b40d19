/*
 * Holds a single prefid integer and has no behavior of its own.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ASSortieAreaGlidList
{
    public int prefid;
}
