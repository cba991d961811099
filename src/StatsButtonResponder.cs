/*
 * Counts a stat for the configured area and taxonomy on each button click, and can limit this to
 * players in one experiment variant.
 */
using System;
using UnityEngine;

/// <summary>
/// Attach to ui buttons to record Stats when the button was clicked.
/// </summary>
public class StatsButtonResponder : ButtonResponder
{
	public string area;
    public float value;
	public string[] taxonomy;
    public int RequiredVariant = -1;
    public string RequiredExperiment;

	protected override void OnButtonClick()
	{
	    // Tracking happens when no experiment or no variant is set, or when the variant returned
	    // for the experiment matches.
	    if( string.IsNullOrEmpty( RequiredExperiment ) 
            || RequiredVariant == -1
            || Experiments.GetVariant( RequiredExperiment, 0 ) == RequiredVariant ) {
            TrackStat();
        }
        base.OnButtonClick();
	}

    private void TrackStat()
    {
        // A positive value is passed as the count; otherwise the overload without a value is used.
        if( value > 0 ) {
            Stats.Count( area, value, taxonomy );
        } else {
            Stats.Count( area, taxonomy );
        }
    }
}
