// Stand-in for NDesk.Options: its successor Mono.Options (NuGet) under the old name. Not the vendor's code.
namespace NDesk.Options
{
    public class OptionSet : Mono.Options.OptionSet
    {
    }
}
