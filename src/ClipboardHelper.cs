/*
 * Exposes the system clipboard as one static string property backed by
 * GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public class ClipboardHelper
{
    public static string clipBoard
    {
        get
        {
            return GUIUtility.systemCopyBuffer;
        }
        set
        {
            GUIUtility.systemCopyBuffer = value;
        }
    }
}
