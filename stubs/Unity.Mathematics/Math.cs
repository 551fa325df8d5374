// Stand-in for Unity.Mathematics: src/ (TapACat.cs) only imports the namespace and calls none of its members. Not the vendor's code.
#pragma warning disable CS8981
namespace Unity.Mathematics
{
    public static class math
    {
    }
}
