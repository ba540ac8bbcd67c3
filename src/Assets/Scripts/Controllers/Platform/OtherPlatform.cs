/*
 * Platform with a fixed test player id; everything else keeps the base defaults.
 */
namespace Assets.Scripts.Controllers.Platform
{
    public class OtherPlatform : AbstractPlatform
    {
        public OtherPlatform()
        {
        }

        public override string PlayerId
        {
            get { return "someTestId"; }
        }
    }
}
