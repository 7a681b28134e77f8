/*
 * Global menu lock; while it is set, menu buttons ignore mouse input.
 */
using UnityEngine;

public class MMModel
{
	public static bool isMenuLock = false;
}
