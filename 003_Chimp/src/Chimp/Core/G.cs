namespace Chimp.Core
{
    public static class G
    {
        //Global widgets like the 'back' button are here.
        public static UIButton Back;
        /// <summary>
        /// Widgets in this class are static, so each screen that builds one overwrites the previous
        /// reference.
        /// </summary>
        public static UIButton Next, Continue, Cancel, Load, Save;

    }
}
