/*
 * Serializable containers for sprite sheet metadata, holding per-frame rects and anchor points as
 * float arrays.
 */
using System;
using UnityEngine;
using Syvotix.Art;
namespace Syvotix{[Serializable] public sealed class AlphaSpriteFrame{public string state;public int frame;public int durationMs;public float[] rect;public float[] grip;public float[] muzzleBodyPixels;public float[] projectileSocketBodyPixels;public float weaponAngleDegrees;public bool weaponVisible;}
/// <summary>
/// Sheet-wide cell size, pixels per unit, pivot and weapon grip, plus the frame list.
/// </summary>
[Serializable] public sealed class AlphaSpriteData{public int cell;public int ppu;public float[] pivotNormalized;public float[] weaponGripLocal;public AlphaSpriteFrame[] frames;}}
