/*
 * Each frame, Update stores the connected joystick names, and OnGUI draws a labelled box with one
 * green button per joystick, numbered by index; nothing is drawn until the first Update has run.
 */
using System;
using UnityEngine;

public class JoystickDetection : MonoBehaviour
{

    String[] joysticks;

    // Update is called once per frame
    void Update()
    {
        joysticks = Input.GetJoystickNames();
    }

    void OnGUI()
    {
        if (joysticks == null)
            return;

        GUI.Box(Master2D.Rectangle("JoystickBox"), "");
        GUI.Label(Master2D.Rectangle("JoystickBox"), "Joysticks connected: ");

        Color oldColor = GUI.color;

        Rect connectionIcon = Master2D.Rectangle("JoystickIcon");

        for (int i = 0; i < joysticks.Length; i++)
        {
            Rect iconRect = connectionIcon;
            // Each icon shifts right by its width plus 10 per index, e.g. width 40 gives offsets
            // 0, 50, 100.
            iconRect.x += (connectionIcon.width + 10) * i;

            GUI.color = Color.green;

            GUI.Button(iconRect,i.ToString());
        }

        GUI.color = oldColor;
    }
}
