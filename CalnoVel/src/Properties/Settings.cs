namespace CalnoVel.Properties {
    
    // This class allows you to handle specific events on the settings class.
    internal sealed partial class Settings {
        
        private static readonly object saveLock = new object();
        
        /// <summary>
        /// Request callbacks save from several threads; the settings file is written by one at a time.
        /// </summary>
        public override void Save() {
            lock (saveLock) {
                base.Save();
            }
        }
    }
}
