/*
 * Three dialog positioning modes: relative, world and camera.
 */
using Fungus;
using UnityEngine;

public enum SpaceDialogPositionType
{
    Relative, World, Camera
}
