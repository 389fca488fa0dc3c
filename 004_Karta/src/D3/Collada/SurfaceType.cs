namespace Karta.D3.Collada
{
    [System.CodeDom.Compiler.GeneratedCode("collada", "1.0")]
    public enum SurfaceType
    {
        S_UNTYPED,
        S_1D,
        S_2D,
        S_3D,
        S_CUBE,
        S_DEPTH,
        S_RECT
    }
}
