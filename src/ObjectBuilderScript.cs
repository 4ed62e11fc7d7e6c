/*
 * Edit-mode helper for laying out sprite pieces on a grid. The ChangePosition methods step a
 * cursor one unit at a time and move Marker to it. Each Lob method instantiates a sprite prefab
 * under PlacerCurrent at that cell with a fixed orientation. The cursor's x and y become the
 * piece's local x and z, with y fixed at 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectBuilderScript : MonoBehaviour {

    [Space] public MarkerPointer Marker;

    /// <summary>
    /// Parent of every placed piece. It must be assigned before any Lob method runs.
    /// </summary>
    [Space] public GameObject PlacerCurrent;

    [Space] public GUIStyle BtnStyle;
    public GUIStyle BtnLobStyle;
    public GUIStyle EditorTitleStyle;

    public Texture2D[] BtnLobsTextures;

    [Space] public GameObject SpriteLobDirectPref;
    public GameObject SpriteLobTurnPref;
    public GameObject SpriteLobCrossPref;
    public GameObject SpriteLobStopPref;
    public GameObject SpriteLobFourPref;
    public GameObject SpriteLobNonePref;

    [Space] public GameObject StopPref;
    public GameObject LobDirectPref;
    public GameObject LobTurnPref;
    public GameObject LobCrossPref;
    public GameObject LobStopPref;
    public GameObject LobFourPref;
    public GameObject LobNonePref;

    public GameObject JumperPref;
    public GameObject ThornsPref;
    public GameObject BtnDoorPref;
    public GameObject BtnJumperPref;
    public GameObject DoorPref;

    /// <summary>
    /// Cursor in whole units. Marker shows it in its local x and y.
    /// </summary>
    public Vector2 Position = new Vector2(0f,0f);

    private float _markerTop;
    private float _markerBottom;

    public void ChangePositionUp()
    {
        // Up adds 1 to y, which becomes the z coordinate of the next placed piece.
        Position = new Vector2(Position.x, Position.y + 1);
        Marker.SetPosition(Position);
    }

    public void ChangePositionRight()
    {
        Position = new Vector2(Position.x + 1, Position.y);
        Marker.SetPosition(Position);
    }

    public void ChangePositionDown()
    {
        Position = new Vector2(Position.x, Position.y - 1);
        Marker.SetPosition(Position);
    }

    public void ChangePositionLeft()
    {
        Position = new Vector2(Position.x - 1, Position.y);
        Marker.SetPosition(Position);
    }

    /// <summary>
    /// Instantiate takes a world rotation, and SetParent keeps the world rotation, so
    /// PlacerCurrent's own rotation does not turn the piece. Only the position is then set in the
    /// parent's space.
    /// </summary>
    public void LobDirectHorizontal()
    {
        // Euler applies z, then x, then y: a -90 tilt about x followed by a 90 yaw about y.
        var pref = Instantiate(SpriteLobDirectPref, Vector3.zero, Quaternion.Euler(-90f, 90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobDirectVertical()
    {
        // AngleAxis(-90, x) equals Euler(-90, 0, 0): the same tilt with no yaw, a quarter turn
        // from the horizontal piece.
        var pref = Instantiate(SpriteLobDirectPref, Vector3.zero, Quaternion.AngleAxis(-90, new Vector3(1f, 0f, 0f)));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    /// <summary>
    /// Turn yaws are 180 for right-down, 90 for up-right, 0 for up-left and -90 for left-down, one
    /// quarter turn apart.
    /// </summary>
    public void LobRightDown()
    {
        var pref = Instantiate(SpriteLobTurnPref, Vector3.zero, Quaternion.Euler(-90f, 180f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobUpRight()
    {
        var pref = Instantiate(SpriteLobTurnPref, Vector3.zero, Quaternion.Euler(-90f, 90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobUpLeft()
    {
        // Same rotation as LobDirectVertical, LobCrossLeft and LobStopRight.
        var pref = Instantiate(SpriteLobTurnPref, Vector3.zero, Quaternion.AngleAxis(-90, new Vector3(1f, 0f, 0f)));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobLeftDown()
    {
        var pref = Instantiate(SpriteLobTurnPref, Vector3.zero, Quaternion.Euler(-90f, -90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    /// <summary>
    /// Cross yaws: up 90, right 180, down -90, left 0.
    /// </summary>
    public void LobCrossUp()
    {
        var pref = Instantiate(SpriteLobCrossPref, Vector3.zero, Quaternion.Euler(-90f, 90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobCrossRight()
    {
        var pref = Instantiate(SpriteLobCrossPref, Vector3.zero, Quaternion.Euler(-90f, 180f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobCrossDown()
    {
        var pref = Instantiate(SpriteLobCrossPref, Vector3.zero, Quaternion.Euler(-90f, -90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobCrossLeft()
    {
        var pref = Instantiate(SpriteLobCrossPref, Vector3.zero, Quaternion.Euler(-90f, 0f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    /// <summary>
    /// Stop yaws are the cross yaws shifted by 180: up -90, right 0, down 90, left 180.
    /// </summary>
    public void LobStopUp()
    {
        var pref = Instantiate(SpriteLobStopPref, Vector3.zero, Quaternion.Euler(-90f, -90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobStopRight()
    {
        var pref = Instantiate(SpriteLobStopPref, Vector3.zero, Quaternion.Euler(-90f, 0f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobStopDown()
    {
        var pref = Instantiate(SpriteLobStopPref, Vector3.zero, Quaternion.Euler(-90f, 90f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }

    public void LobStopLeft()
    {
        var pref = Instantiate(SpriteLobStopPref, Vector3.zero, Quaternion.Euler(-90f, 180f, 0f));
        pref.transform.SetParent(PlacerCurrent.transform);
        pref.transform.localPosition = new Vector3(Position.x, 0, Position.y);
    }
    
    private static int _sopPointNum = 0;
}
