/*
 * Holds an AllGuanPanel reference, and Start does nothing.
 */
using UnityEngine;
using EvriDor.Tools;

public class PlayPanelCol : MonoBehaviour
{
    public GameObject AllGuanPanel;
    void Start ()
    {
	}
}
