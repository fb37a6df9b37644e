// Stand-in for the on-screen joystick asset: the host sets each axis's value.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
}

public class ETCAxis
{
    public float axisValue;
}
