/// <summary>
/// Environment adjustment for InKind mode, in units of 1/10000: position in world units, rotation
/// in degrees and scale as a factor. Each button step changes one value by factor.
/// </summary>
public class EnvMoveData_InKind
{
    public int posx;
    public int posy;
    public int posz;
    public int rotx;
    public int roty;
    public int rotz;
    public int scalex;
    public int scaley;
    public int scalez;
    public int factor = 100;
}
