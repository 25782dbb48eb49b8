/// <summary>
/// launchVector.x ranges for each length, bowling side and batting hand.
/// RS goes with the launch point SetBowlerToLeft uses (x -0.8), LS with SetBowlerToRight's (x +0.8).
/// Each range brings the ball to the stumps' line (z -16) between the middle and just outside
/// the off stump of the batting hand: x 0 .. 0.25 for a right hander, 0 .. -0.25 for a left hander.
/// x = (target - launch x) * length z / 21.5, the distance from the launch point to the stumps
/// </summary>
public static class PitchBoundary
{
    //********** Full length, launchVector.z -28 .. -26 ************
    public static float _fullLengthMin_RS_RHB = 1.00f, _fullLengthMax_RS_RHB = 1.32f;
    public static float _fullLengthMin_RS_LHB = 0.69f, _fullLengthMax_RS_LHB = 1.00f;
    public static float _fullLengthMin_LS_RHB = -1.00f, _fullLengthMax_LS_RHB = -0.69f;
    public static float _fullLengthMin_LS_LHB = -1.32f, _fullLengthMax_LS_LHB = -1.00f;

    //********** Good length, launchVector.z -25 .. -22 ************
    public static float _goodMin_RS_RHB = 0.87f, _goodMax_RS_RHB = 1.15f;
    public static float _goodMin_RS_LHB = 0.60f, _goodMax_RS_LHB = 0.87f;
    public static float _goodMin_LS_RHB = -0.87f, _goodMax_LS_RHB = -0.60f;
    public static float _goodMin_LS_LHB = -1.15f, _goodMax_LS_LHB = -0.87f;

    //********** Short length, launchVector.z -21 .. -19 ************
    public static float _shortMin_RS_RHB = 0.74f, _shortMax_RS_RHB = 0.98f;
    public static float _shortMin_RS_LHB = 0.51f, _shortMax_RS_LHB = 0.74f;
    public static float _shortMin_LS_RHB = -0.74f, _shortMax_LS_RHB = -0.51f;
    public static float _shortMin_LS_LHB = -0.98f, _shortMax_LS_LHB = -0.74f;

    //********** Yorker, launchVector.z -33 .. -31 ************
    public static float _yorkerMin_RS_RHB = 1.19f, _yorkerMax_RS_RHB = 1.56f;
    public static float _yorkerMin_RS_LHB = 0.82f, _yorkerMax_RS_LHB = 1.19f;
    public static float _yorkerMin_LS_RHB = -1.19f, _yorkerMax_LS_RHB = -0.82f;
    public static float _yorkerMin_LS_LHB = -1.56f, _yorkerMax_LS_LHB = -1.19f;
}
