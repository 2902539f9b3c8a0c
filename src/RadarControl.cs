/*
 * Wraps a RadarModel so that setting cells, weather or time updates the model and fires the
 * matching event, while CurrentCell is stored without an event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadarControl
{
    public RadarControl(RadarModel model)
    {
        this.Model = model;
    }

    public System.Action<List<RPC_Data_Cell>> EventCellsChanged = (cells) => { };
    public System.Action<WEATHER_TYPS, WEATHER_TYPS> EventWeatherChanged = (a, b) => { };
    public System.Action<float> EventTimeChanged = (a) => { };

    private RadarModel Model { get; set; }

    public List<RPC_Data_Cell> Cells
    {
        get { return this.Model.Cells; }

        set
        {
            this.Model.Cells = value;
            // Subscribers get the list as it is stored in the model.
            this.EventCellsChanged.Invoke(this.Model.Cells);
        }
    }

    public WEATHER_TYPS Weather
    {
        get { return this.Model.Weather; }
        set
        {
            // C# evaluates arguments left to right, so the old weather is read before the
            // assignment, and listeners get (old, new).
            this.EventWeatherChanged.Invoke(this.Model.Weather, this.Model.Weather = value);
        }
    }

    public float Time
    {
        get { return this.Model.Time; }

        set
        {
            this.EventTimeChanged.Invoke(this.Model.Time = value);
        }
    }

    public RPC_Data_Bounds CurrentCell
    {
        get { return this.Model.CurrentCell; }

        set
        {
            this.Model.CurrentCell = value;
        }
    }

    public string ExportModel()
    {
        // Serializes the model's public fields as JSON.
        return JsonUtility.ToJson(Model);
    }
}
