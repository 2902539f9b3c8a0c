/*
 * Plain serializable state that RadarControl wraps and exports as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RadarModel
{
    public RPC_Data_Bounds CurrentCell;
    public List<RPC_Data_Cell> Cells;
    public WEATHER_TYPS Weather;
    public float Time;
}
