// Stand-in for the MasterAudio plugin (DarkTonic.MasterAudio): only using directives name the
// namespace, so one empty type makes it exist.
namespace DarkTonic.MasterAudio
{
    internal class MasterAudioNamespace
    {
    }
}
