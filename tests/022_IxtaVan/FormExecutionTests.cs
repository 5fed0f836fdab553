using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IxtaVan;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>A plain wizard step: records its visit and answers with the result the test queued for it.</summary>
    public class StepPage
    {
        protected Hashtable State;

        public StepPage(Hashtable state)
        {
            State = state;
        }

        protected string Name
        {
            get { return GetType().Name; }
        }

        public DialogResult ObjectCall()
        {
            ((List<string>)State["visits"]).Add(Name);
            Queue<string> answers = State[Name] as Queue<string>;
            string answer = answers != null && answers.Count > 0 ? answers.Dequeue() : "OK";
            if (answer == "Back")
            {
                State[StateConstants.BACK] = "true";
                return DialogResult.OK;
            }
            return (DialogResult)Enum.Parse(typeof(DialogResult), answer);
        }
    }

    public class FirstPage : StepPage { public FirstPage(Hashtable s) : base(s) { } }
    public class LastPage : StepPage { public LastPage(Hashtable s) : base(s) { } }
    public class CustomPage : StepPage { public CustomPage(Hashtable s) : base(s) { } }

    /// <summary>Removes itself from the sequence when the state says so.</summary>
    public class SkippedPage : StepPage
    {
        public SkippedPage(Hashtable s) : base(s)
        {
            if (s.ContainsKey("skip"))
                s[StateConstants.SKIPTHISFORM] = 1;
        }
    }

    /// <summary>Skipped once when met again (going back), as the multi-licence page does.</summary>
    public class OnceSkippedPage : StepPage
    {
        public OnceSkippedPage(Hashtable s) : base(s)
        {
            if (s.ContainsKey("seen"))
            {
                s.Remove("seen");
                s["skipthisformonce"] = "true";
            }
            else
                s["seen"] = "true";
        }
    }

    /// <summary>A page of a silent run: its property comes from the response file.</summary>
    public class SilentPage : StepPage
    {
        public SilentPage(Hashtable s) : base(s) { }

        public string UserName
        {
            get { return State["username"] as string; }
            set { State["username"] = value; }
        }

        public DialogResult SilentCall()
        {
            ((List<string>)State["visits"]).Add(Name);
            return State.ContainsKey("stop") ? DialogResult.None : DialogResult.OK;
        }
    }

    [Collection("Installer store")]
    public class FormExecutionTests : IDisposable
    {
        const string Main = "{F0F0F0F0-0000-0000-0000-00000000000F}";
        string dir = Path.Combine(Path.GetTempPath(), "formexecution-" + Guid.NewGuid().ToString("N"));

        public FormExecutionTests()
        {
            TestPaths.IsolateRegistry();
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            using (RegistryKey runOnce = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\RunOnce", true))
                if (runOnce != null && runOnce.GetValue("NorlaTecRestart") != null)
                    runOnce.DeleteValue("NorlaTecRestart");
            Directory.Delete(dir, true);
        }

        Hashtable State(string sequence, params Type[] pages)
        {
            Hashtable state = new Hashtable();
            state[StateConstants.MINGUI] = false;
            state[StateConstants.FORM_Ix] = 0;
            state[StateConstants.FORM_TO_CALL] = new List<Type>(pages);
            state[StateConstants.XML_SERIALIZESTATE] = new FormLib.XMLHashSerialization(Path.Combine(dir, "state.xml"));
            state[StateConstants.MAINPRODUCTGUID] = Main;
            state[StateConstants.CUSTOM_FORM_GUID] = new List<KeyValuePair<string, string>>();
            state[StateConstants.INSTALLPROPERTYMANAGER] = new ManageInstallProperties(state);
            state[StateConstants.FORM_SEQUENCE_TO_FOLLOW] = sequence;
            state[StateConstants.RESPONSE_FILE_PROPERTIES] = new Hashtable();
            state[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingInstall;
            state[StateConstants.XMLFILE] = Path.Combine(dir, "setup.xml");
            state[StateConstants.MAINPRODUCTNAME] = "Sample";
            state["visits"] = new List<string>();
            return state;
        }

        static string Run(Hashtable state, out int returnValue)
        {
            FormExecution fe = new FormExecution(ref state);
            fe.ExecuteForm();
            returnValue = fe.ReturnValue;
            return string.Join(" ", ((List<string>)state["visits"]).ToArray());
        }

        static RegistryKey ResumeKey()
        {
            return Registry.LocalMachine.OpenSubKey(@"Software\Galleto\Installs\" + Main);
        }

        [Fact]
        public void Navigation_NextBackSkipAndSkipOnce()
        {
            int ret;
            Hashtable state = State("forms", typeof(FirstPage), typeof(SkippedPage), typeof(OnceSkippedPage), typeof(LastPage));
            state["skip"] = true;
            state["LastPage"] = new Queue<string>(new[] { "Back", "OK" });
            // Back from the last page passes over the page skipped once, to the first.
            Assert.Equal("FirstPage OnceSkippedPage LastPage FirstPage OnceSkippedPage LastPage", Run(state, out ret));
            Assert.Equal(0, ret);
            Assert.Equal(3, ((List<Type>)state[StateConstants.FORM_TO_CALL]).Count);
            Assert.Null(ResumeKey());
            Assert.Contains("key=\"" + StateConstants.FORMINDEX + "\"", File.ReadAllText(Path.Combine(dir, "state.xml")));
        }

        [Fact]
        public void Cancel_StopsAndKeepsTheResumeEntries()
        {
            int ret;
            Hashtable state = State("forms", typeof(FirstPage), typeof(LastPage), typeof(CustomPage));
            state["LastPage"] = new Queue<string>(new[] { "Cancel" });
            Application.Idle += CloseCanceledForm;
            try
            {
                Assert.Equal("FirstPage LastPage", Run(state, out ret));
            }
            finally
            {
                Application.Idle -= CloseCanceledForm;
            }
            Assert.Equal("true", state[StateConstants.USERCANCELED]);
            using (RegistryKey key = ResumeKey())
            {
                Assert.Equal(1, key.GetValue("JumpTo"));
                Assert.Equal("True", key.GetValue("RestartOnReboot"));
            }
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Galleto\Installs\" + Main);
        }

        static void CloseCanceledForm(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms)
                if (f is CanceledForm)
                {
                    f.Close();
                    return;
                }
        }

        [Fact]
        public void CustomForm_ShownForSelectedFeatureOrUpgradedProduct()
        {
            const string Product = "{C0C0C0C0-0000-0000-0000-00000000000C}";
            int ret;
            FeatureNode feature = new FeatureNode("Core", null, null, Product, "", null);
            Hashtable state = State("forms", typeof(FirstPage), typeof(CustomPage), typeof(LastPage));
            FeatureCollection features = new FeatureCollection();
            features.AddFeature(feature);
            state[StateConstants.LISTFEATURENODES] = features;
            ((List<KeyValuePair<string, string>>)state[StateConstants.CUSTOM_FORM_GUID]).Add(new KeyValuePair<string, string>("CustomPage:Tests.dll", Product));
            Assert.Equal("FirstPage LastPage", Run(state, out ret));

            feature.SelectedState = FeatureNode.SelectedStates.Install;
            state["visits"] = new List<string>();
            state[StateConstants.FORM_TO_CALL] = new List<Type> { typeof(FirstPage), typeof(CustomPage), typeof(LastPage) };
            Assert.Equal("FirstPage CustomPage LastPage", Run(state, out ret));

            feature.SelectedState = FeatureNode.SelectedStates.NotCheckedForInstall;
            state["visits"] = new List<string>();
            state[StateConstants.FORM_TO_CALL] = new List<Type> { typeof(CustomPage) };
            state[StateConstants.PRODUCTSBEINGUPGRADED] = new List<AnInstalledProduct> { new AnInstalledProduct("{01D00000-0000-0000-0000-000000000001}", "1.0", "Old", Product, "1033") };
            Assert.Equal("CustomPage", Run(state, out ret));
        }

        [Fact]
        public void Silent_SetsPropertiesFromResponsesAndStopsOnNone()
        {
            int ret;
            Hashtable state = State("silentforms", typeof(SilentPage), typeof(FirstPage));
            ((Hashtable)state[StateConstants.RESPONSE_FILE_PROPERTIES])["SilentPage.UserName"] = "operator";
            // A page without SilentCall counts as done, and ObjectCall is not run.
            Assert.Equal("SilentPage", Run(state, out ret));
            Assert.Equal("operator", state["username"]);

            state = State("silentforms", typeof(SilentPage), typeof(FirstPage));
            state["stop"] = true;
            Assert.Equal("SilentPage", Run(state, out ret));
        }

        [Fact]
        public void Reboot_InstallReturns3010()
        {
            int ret;
            Hashtable state = State("forms", typeof(FirstPage));
            state[StateConstants.REBOOTREQUIRED] = true;
            Run(state, out ret);
            Assert.Equal(3010, ret);
            Assert.Null(ResumeKey());
        }
    }
}
