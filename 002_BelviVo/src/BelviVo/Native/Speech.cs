/*
 * Speaks text through System.Speech, using the voice named in the app's navigation settings. The
 * static constructor builds the shared synthesizer once through SyncVoiceType, and Test rebuilds
 * it with another voice, so later calls use whichever synthesizer was created last. Voices are
 * identified by their Description, both when chosen and when listed by GetVoices. WithText skips
 * empty text, and text equal to the last spoken string unless forced, and logs the voice list
 * before each utterance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Localization;

namespace BelviVo.Native
{
    public class Speech
    {
        private static SpeechSynthesizer _synth;
        /// <summary>
        /// Holds the last text that WithText spoke; it suppresses immediate repeats.
        /// </summary>
        private static string _lasttext;

        static Speech()
        {
            SyncVoiceType(QvxApp.Settings.Navi.SpeechVoice);
        }

        /// <summary>
        /// Starts from the current voice's Description, then appends an "Adding voice" line through
        /// HelperX.AddLine for each enabled voice. All of it is recorded as a single Info event.
        /// </summary>
        private static void LogVoices()
        {
            var list = (string)"" + _synth.Voice.Description;

            using (var syn = _synth.GetInstalledVoices().Where(v => v.Enabled
            ).GetEnumerator())
            {
                while (syn.MoveNext())
                {
                    var current = syn.Current.VoiceInfo;
                    HelperX.AddLine(ref list, "Adding voice " + current.Description);
                }
            }
            QvxApp.Diagnose.AddEvent("Speech", EventType.Info, list, false);
        }

        /// <summary>
        /// Builds a new synthesizer on every call. The voice is matched by its Description against
        /// the given voice, and only among enabled voices. If no voice matches or selection
        /// throws, the default voice stays and the voice list is logged.
        /// </summary>
        private static SpeechSynthesizer SyncVoiceType(object voice)
        {
            _synth = new SpeechSynthesizer();
            
            _synth.SetOutputToDefaultAudioDevice();
            var syn = _synth.GetInstalledVoices().Where(v => v.Enabled);
            // Casting an object that is not a string throws InvalidCastException here.
            var name = (string)voice;
            // The match uses Description, but SelectVoice below needs the voice's Name.
            var first = (syn.FirstOrDefault(v => v.VoiceInfo.Description == name));

            if (first != null)
                try
                {
                    _synth.SelectVoice(first.VoiceInfo.Name);
                }
                catch (System.Exception)
                {
                    LogVoices();
                }
            else
                LogVoices();

            return _synth;
        }

        public static List<string> GetVoices()
        {
            return _synth.GetInstalledVoices().Where(v => v.Enabled).
                Select(v => v.VoiceInfo.Description).ToList();
        }


        /// <summary>
        /// After the rebuild, the requested name is compared with the active voice's Description. A
        /// mismatch means selection fell back to the default voice, so the spoken message says the
        /// voice was not found.
        /// </summary>
        public static void Test(object name)
        {
            SyncVoiceType(name);

            if ((string)name != (_synth.Voice.Description))
            {
                _synth.SpeakAsync
                    (@"Hi! This is your QlikView Navigator! 
The selected speech voice is : " + AppResources.TextNotFound + " " + name);
                return ;
            }

            _synth.SpeakAsync(AppResources.VoiceTest + " " + name);
        }

        public static void WithText(object text, bool force)
        {
            if (string.IsNullOrEmpty((string)text)) return;
            // Exceptions from logging or speaking are swallowed. If LogVoices throws, _lasttext
            // stays unchanged and nothing is spoken.
            try
            {
                // Example: WithText("Turn left", false) called twice speaks once; a third call
                // with force true speaks it again.
                if (((string)text != _lasttext) || force)
                {
                    LogVoices();
                    _lasttext = (string)text;
                    _synth.SpeakAsync((string)text);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
