/*
 * Enumerations of the application modes and the supported host platforms.
 */
namespace Valmetix
{
    public enum ApplicationMode
    {
        nanoTymp,
        nanoAudio
    }

    public enum ValmetixPlatform
    {
        Generic,
        Windows,
        macOS,
        Android,
        iOS
    }
}
