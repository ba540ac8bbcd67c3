/*
 * Platform that adds nothing and keeps every base default.
 */
namespace Assets.Scripts.Controllers.Platform
{
    public class WebPlayerPlatform : AbstractPlatform
    {
    }
}
