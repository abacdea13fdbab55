/*
 * Static utility methods for a Unity scene built on NGUI. They zero-pad and truncate strings,
 * convert between Unix seconds and DateTime, map screen percentages and random screen pixels into
 * world space, and create prefab instances under NGUI panels found by name. They also compute
 * points on circles, rotations, and angles between a transform's right axis and a target. The
 * public angle methods take either a transform or a plain position and delegate to two private
 * versions, which use the transform's position when one is given and the vector otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Helper {
    #region Common

    public static bool OnIpad() {
        return false;
    }

    /// <summary>
    /// Pads with leading zeros to at least three characters: 7 gives "007", 42 gives "042", and
    /// 1234 stays "1234".
    /// </summary>
    public static string ThreeDigitsNumber(int value) {
        var str = value.ToString();
        if (str.Length == 1)
            return "00" + str;
        if (str.Length == 2)
            return "0" + str;
        return str;
    }

    /// <summary>
    /// When the input is longer than maxLength, keeps maxLength - 3 characters and appends "...",
    /// so the result is exactly maxLength long; "abcdefgh" with 6 gives "abc...".
    /// </summary>
    public static string Truncate(this string input, int maxLength) {
        if (input.Length <= maxLength) {
            return input;
        }
        return input.Substring(0, maxLength - 3) + "...";
    }

    /// <summary>
    /// Seconds since the Unix epoch become ticks by multiplying by 10,000,000 ticks per second;
    /// casting to long before multiplying keeps large timestamps from overflowing int arithmetic.
    /// </summary>
    public static DateTime TimeFromUnixTimestamp(int unixTimestamp) {
        var dtDateTime = new DateTime(1970,1,1);
        long ticks = unixTimestamp * ((long)10000000);
        return new DateTime(dtDateTime.Ticks + ticks);
    }

    /// <summary>
    /// Inverse of TimeFromUnixTimestamp: the tick difference from the epoch divided by 10,000,000,
    /// with any fraction of a second truncated.
    /// </summary>
    public static long UnixTimestampFromDateTime(DateTime date) {
        var value = date.Ticks - (new DateTime(1970, 1, 1)).Ticks;
        value /= 10000000;
        return value;
    }

    /// <summary>
    /// x and y are percentages of the screen size, so on an 800x600 screen (50, 50) becomes pixel
    /// (400, 300). The main camera converts that pixel to a world point 10 units in front of it,
    /// and the result is multiplied by scale, 1.1 by default.
    /// </summary>
    public static Vector2 PointOnScreen(float x, float y, float scale = 1.1f) {
        var sceneWidth = Screen.width;
        var sceneHeight = Screen.height;

        x *= (sceneWidth/100f);
        y *= (sceneHeight/100f);

        return (scale * Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10 /*because distance from camera*/)));
    }

    /// <summary>
    /// float.Parse uses the current culture and throws on malformed text; this overload always uses
    /// the default scale.
    /// </summary>
    public static Vector2 PointOnScreen(string x, string y) {
        var xValue = float.Parse(x);
        var yValue = float.Parse(y);

        return PointOnScreen(xValue, yValue);
    }

    /// <summary>
    /// Projects the world point into screen pixels and requires it to lie strictly inside the
    /// screen, so a point exactly on an edge counts as off screen.
    /// </summary>
    public static bool OnScreen(Vector2 point) {
        point = Camera.main.WorldToScreenPoint(point);
        var border = 0;
        
        var width = Screen.width - border;
        var height = Screen.height - border;
        
        return point.x < width && point.x > border && point.y < height && point.y > border;
    }
    #endregion
    #region Instantiate
    /// <summary>
    /// Removes the "(Clone)" suffix that Unity adds to instantiated objects, so a copy's name
    /// matches its prefab's.
    /// </summary>
    public static string GetName(this string name) {
        return name.Replace("(Clone)", String.Empty);
    }

    /// <summary>
    /// Keeps drawing until it has length distinct values in [0, maxValue), rejecting repeats; the
    /// integer Random.Range never returns maxValue.
    /// </summary>
    public static List<int> GetRandomArray(int maxValue, int length) {
        var randomValues = new List<int>();

        while (randomValues.Count < length) {
            var next = UnityEngine.Random.Range(0, maxValue);
            if (!randomValues.Contains(next))
                randomValues.Add(next);
        }

        return randomValues;
    }

    /// <summary>
    /// Enum.Parse throws when the cleaned name matches no PowerUp member.
    /// </summary>
    public static PowerUp GetPowerUpName(string name) {
        return (PowerUp)(Enum.Parse(typeof(PowerUp), GetName(name)));
    }

    public static GameObject Instantiate(GameObject prefab, GameObject panel = null) {
        if (panel == null)
            panel = GetRoot();

        return NGUITools.AddChild(panel, prefab);
    }

    /// <summary>
    /// The position is applied as localPosition, so it is relative to the panel rather than the
    /// world.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, GameObject panel = null) {
        if (panel == null)
            panel = GetRoot();

        var gameObject = NGUITools.AddChild(panel, prefab);
        gameObject.transform.localPosition = position;

        return gameObject;
    }

    /// <summary>
    /// Bugs go under the panel named "TopBugsPanel" when top is set and under "BugsPanel"
    /// otherwise; position and rotation are both local to that panel.
    /// </summary>
    public static GameObject InstantiateBug(GameObject prefab, Vector3 position, Quaternion rotation, bool top = false) {
        var panel = top ? GetPanel("TopBugsPanel") : GetPanel("BugsPanel");

        var gameObject = NGUITools.AddChild(panel, prefab);
        gameObject.transform.localPosition = position;
        gameObject.transform.localRotation = rotation;

        return gameObject;
    }

    public static GameObject GetRoot() {
        return UIRoot.list[0].gameObject;
    }

    public static GameObject PowerUpsPanel() {
        return UIPanel.list.Find(p => p.name == "PowerUpsPanel").gameObject;
    }

    /// <summary>
    /// Accepts either the exact name or the name with "(Clone)", so panels that were instantiated
    /// at runtime are found too.
    /// </summary>
    public static GameObject GetPanel(string name) {
        var panel = UIPanel.list.Find(p => p.name == name || p.name == (name + "(Clone)"));
        return panel.gameObject;
    }
    #endregion
    #region Points,angles
    /// <summary>
    /// Integer Random.Range picks whole pixels from 10 up to, but excluding, width - 10 and height
    /// - 10; the main camera then converts that pixel to world space.
    /// </summary>
    public static Vector2 RandomPoint() {
        var border = 10;
        var point = new Vector2(UnityEngine.Random.Range(border, Screen.width - border), UnityEngine.Random.Range(border, Screen.height - border));
        return Camera.main.ScreenToWorldPoint(point);
    }

    /// <summary>
    /// specificAngle is a fraction of a full turn, so 0.25 gives π/2 (straight up from around), and
    /// -1 means a random angle. A max of 0 means a fixed distance of min. The result lies at a
    /// random distance in [min, max] on the XY plane, with z always 0.
    /// </summary>
    public static Vector3 PointAround(Vector3 around, float min, float max = 0, float specificAngle = -1) {
        if (max == 0)
            max = min;

        float angle = 0;
        if (specificAngle == -1)
            angle = UnityEngine.Random.Range(0f, 1f) * Mathf.PI * 2;
        else
            angle = specificAngle * Mathf.PI * 2;

        var distance = UnityEngine.Random.Range(min, max);
        var newX = around.x + distance * Mathf.Cos(angle);
        var newY = around.y + distance * Mathf.Sin(angle);
        return new Vector3(newX, newY, 0);
    }

    /// <summary>
    /// Works like PointAround, but specificAngle is in degrees. The random case uses integer
    /// Random.Range, so it yields whole degrees from 0 to 359 before conversion to radians.
    /// </summary>
    public static Vector3 PointAround2(Vector3 around, float min, float max = 0, float specificAngle = -1) {
        if (max == 0)
            max = min;

        float angle = 0;
        if (specificAngle == -1)
            angle = UnityEngine.Random.Range(0, 360);
        else
            angle = specificAngle;
        
        angle *= Mathf.Deg2Rad;

        var distance = UnityEngine.Random.Range(min, max);
        var newX = around.x + distance * Mathf.Cos(angle);
        var newY = around.y + distance * Mathf.Sin(angle);
        return new Vector3(newX, newY, 0);
    }

    /// <summary>
    /// Rotates counterclockwise in the XY plane by an angle in radians and leaves z unchanged.
    /// </summary>
    public static Vector3 RotateVector(Vector3 v, float angle) {
        return new Vector3(Mathf.Cos(angle) * v.x - Mathf.Sin(angle) * v.y, Mathf.Sin(angle) * v.x + Mathf.Cos(angle) * v.y, v.z);
    }

    /// <summary>
    /// Degree-based 2D rotation: (1, 0) rotated by 90 becomes (0, 1), up to floating-point
    /// rounding.
    /// </summary>
    public static Vector2 RotateVector2(Vector2 v, float angle) {
        return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad) * v.x - Mathf.Sin(angle * Mathf.Deg2Rad) * v.y, Mathf.Sin(angle * Mathf.Deg2Rad) * v.x + Mathf.Cos(angle * Mathf.Deg2Rad) * v.y);
    }

    public static float AngleBetween(Transform first, Transform second) {
        return AngleBetweenParameterized(first, second);
    }

    public static float AngleBetween(Transform first, Vector2 second) {
        return AngleBetweenParameterized(first, null, second);
    }

    public static float AngleWithSignBetween(Transform first, Transform second) {
        return AngleWithSignBetweenParameterized(first, second);
    }

    public static float AngleWithSignBetween(Transform first, Vector2 second) {
        return AngleWithSignBetweenParameterized(first, null, second);
    }
    #endregion
    #region Facebook
    public static string FacebookResponseUrl(string url) {
        return url;
    }
    #endregion

    /// <summary>
    /// Returns the unsigned angle, 0 to 180 degrees, between first's right axis and the direction
    /// to the target. When neither a transform nor a vector is given, the target defaults to the
    /// origin.
    /// </summary>
    static float AngleBetweenParameterized(Transform first, Transform second = null, Vector2? secondVector = null) {
        var secondPosition = (second == null ? secondVector.GetValueOrDefault() : (Vector2)second.position);
        var d = secondPosition - (Vector2)first.transform.position;
        d.Normalize();

        return Vector2.Angle(d, first.right);
    }

    /// <summary>
    /// The sign comes from the z of the cross product of right and the direction: positive when the
    /// target is counterclockwise from right, negative when clockwise. Mathf.Sign returns 1 for
    /// zero, so a target straight ahead or straight behind comes out positive.
    /// </summary>
    static float AngleWithSignBetweenParameterized(Transform first, Transform second = null, Vector2? secondVector = null) {
        var secondPosition = (second == null ? secondVector.GetValueOrDefault() : (Vector2)second.position);
        var d = secondPosition - (Vector2)first.transform.position;
        d.Normalize();
        var angle = Vector2.Angle(d, first.right);

        return angle * Mathf.Sign(Vector3.Cross(first.right, d).z);
    }
}
