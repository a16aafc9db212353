using System.Linq;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ScriptSequenceTests
    {
        private readonly ITestOutputHelper m_Out;
        public ScriptSequenceTests(ITestOutputHelper o) { m_Out = o; }

        [Fact]
        public void Scratch()
        {
            using (new GameHost())
            {
                EngineHost.RegisterScene("scratch", "UI/TutorialUI", "Scratch/Managers");
                EngineHost.LoadScene("scratch");
                EngineHost.RunFrames(2);
                var dev = new Player.Device(System.Console.Out);
                ScriptSequenceManager.SetLevelScriptSequence_(Resources.Load<RuntimeAnimatorController>("Animators/ScriptSequences/TutorialEvents/FirstHeavyTower"));
                Text label = GameObject.Find("CharacterDialog").transform.Find("Left/SpeechBox/Label").GetComponent<Text>();
                TypedTextEffect effect = label.GetComponent<TypedTextEffect>();
                System.Action dump = () => { m_Out.WriteLine(" '" + label.text + "' " + effect.CharacterCount + " active=" + CharacterDialog.isActive + " seq=" + string.Join(",", GameObject.Find("Managers").GetComponentsInChildren<ScriptSequence>().Select(s => s.name))); };
                EngineHost.RunSeconds(1.2f); dump();
                dev.Click("SpeechBox"); dump();
                EngineHost.RunSeconds(0.2f); dump();
                dev.Click("SpeechBox"); dump();
                EngineHost.RunSeconds(1f); dump();
                foreach (var l in EngineHost.log) m_Out.WriteLine(l);
            }
        }
    }
}
