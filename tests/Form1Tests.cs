/*
 * Drives Form1 through its real buttons and menu items, then checks what it shows: control texts,
 * the texts of the message boxes a click opens, and private fields read by reflection. Each fact
 * gets a new form that is already shown, and Dispose closes it and deletes the temporary image.
 * Facts set BOARD_* environment variables before they act, which is why parallel runs are turned
 * off: those variables and the saved settings are shared by the whole process. Click must run a
 * timer before it performs the click, because a modal dialog blocks the click until it is
 * answered.
 */
extern alias app;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using COM_update;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Form1 as Program starts it, with the stand-in board of stubs/ behind the serial port.
public class Form1Tests : IDisposable
{
    private readonly Form1 form;
    /// <summary>
    /// One fixed path shared by every fact. File.Delete in Dispose does not throw when the file was
    /// never written.
    /// </summary>
    private readonly string image = Path.Combine(Path.GetTempPath(), "COM_update_test.bin");

    public Form1Tests()
    {
        // Clears any port value a previous fact left set (the port-list fact sets COM9 and the
        // open-port fact sets COM4), so every form starts from the same port list.
        Environment.SetEnvironmentVariable("BOARD_PORT", null);
        form = new Form1();
        form.Show();
        // Pumps pending messages so the form's load and show handlers have run before the fact
        // begins.
        Application.DoEvents();
    }

    public void Dispose()
    {
        form.Close();
        File.Delete(image);
    }

    private T Find<T>(string name) where T : Control
    {
        // Searches nested controls too; Single throws when the name is missing or matches more
        // than one control.
        return (T)form.Controls.Find(name, true).Single();
    }

    private object Field(string name)
    {
        return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// Pumps the message loop instead of sleeping, so UI-thread timers and work invoked onto the
    /// form keep running during the wait.
    /// </summary>
    private static void Wait(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
            Application.DoEvents();
    }

    // Clicks, closing each message box the click shows; returns their texts. A file dialog is
    // answered with `file`.
    private List<string> Click(string name, string file = null)
    {
        var messages = new List<string>();
        // A Windows Forms timer ticks only while a message loop runs, so here it runs inside the
        // modal loop of the dialog the click opens. If no dialog opens, the click returns before
        // the first tick and the list stays empty.
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1)).ToList())
            {
                // A dialog with a private msgbox_text field counts as a message box and is
                // recorded as "caption: text". The facts compare against that form.
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add(dialog.Text + ": " + text.GetValue(dialog));
                    dialog.Close();
                    continue;
                }
                // Any other dialog is treated as the file dialog: the path goes into its one
                // editable combo box and Open is pressed.
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            }
        };
        timer.Start();
        // Names are looked up in the first menu's items before the buttons, so one parameter
        // covers both.
        if (form.MainMenuStrip.Items[0] is ToolStripMenuItem menu && menu.DropDownItems.ContainsKey(name))
            menu.DropDownItems[name].PerformClick();
        else
            Find<Button>(name).PerformClick();
        // Stopped before returning so the timer cannot close dialogs opened by a later click.
        timer.Stop();
        return messages;
    }

    private void OpenPort()
    {
        Assert.Empty(Click("open_COM_button"));
        Assert.Equal("关闭串口", Find<Button>("open_COM_button").Text);
    }

    [Fact]
    public void Start_ShowsEveryControlLabelledInChinese()
    {
        Assert.Equal("串口升级", form.Text);
        Assert.Equal("通讯端口：", Find<Label>("label1").Text);
        Assert.Equal("升级", Find<Button>("update_button").Text);
        Assert.StartsWith("正确选择com口并打开", Find<TextBox>("textBox4").Text);
        // Every top-level control must lie entirely inside the client area.
        foreach (Control control in form.Controls)
            Assert.True(form.ClientRectangle.Contains(control.Bounds), control.Name);
    }

    [Fact]
    public void Language_SwitchesAndIsUsedAtTheNextStart()
    {
        try
        {
            Click("englishToolStripMenuItem");
            Assert.Equal("Port:", Find<Label>("label1").Text);
            // Reload rereads the saved settings, proving the chosen language was persisted and not
            // only applied.
            MyApp.Default.Reload();
            Assert.Equal("en", MyApp.Default.Language);
            using (var next = new Form1())
            {
                next.Show();
                Assert.Equal("Update", next.Controls.Find("update_button", true)[0].Text);
            }
        }
        finally
        {
            // Restores Chinese even on failure, because the other facts compare against the
            // Chinese texts.
            Click("中文ToolStripMenuItem");
        }
        Assert.Equal("通讯端口：", Find<Label>("label1").Text);
        Assert.Equal("zh-CHS", MyApp.Default.Language);
    }

    [Fact]
    public void Ports_AreListedAtStartAndOnEachDropDown()
    {
        var combo = Find<ComboBox>("comboBox2");
        Assert.Equal(new object[] { "COM3" }, combo.Items.Cast<object>());
        Environment.SetEnvironmentVariable("BOARD_PORT", "COM9");
        // OnDropDown is protected, so it is invoked by reflection. This raises the same event as
        // opening the list.
        typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
        Assert.Equal("COM9", combo.Text);
    }

    [Fact]
    public void OpenPort_TogglesAndChecksTheSelection()
    {
        OpenPort();
        Assert.Empty(Click("open_COM_button"));
        Assert.Equal("打开串口", Find<Button>("open_COM_button").Text);

        Find<ComboBox>("comboBox2").SelectedIndex = -1;
        Assert.Equal(new[] { "提示: 请选择串口" }, Click("open_COM_button"));

        Find<ComboBox>("comboBox2").SelectedIndex = 0;
        Environment.SetEnvironmentVariable("BOARD_PORT", "COM4");
        Assert.Equal(new[] { "提示: 串口打开失败，可能已被占用" }, Click("open_COM_button"));
    }

    [Fact]
    public void BoardCommands_AskForTheOpenPortFirst()
    {
        foreach (string button in new[] { "soft_Ver_button", "hw_ver_button", "update_button" })
            Assert.Equal(new[] { "提示: 请先打开串口" }, Click(button));
    }

    [Fact]
    public void Versions_AreReadFromTheBoard()
    {
        Environment.SetEnvironmentVariable("BOARD_VERSION", "2.5.0.13");
        Environment.SetEnvironmentVariable("BOARD_HW_VERSION", "3.1");
        try
        {
            OpenPort();
            Click("soft_Ver_button");
            Click("hw_ver_button");
            Assert.Equal("2.5.0.13", Find<TextBox>("textBox2").Text);
            Assert.Equal("3.1", Find<TextBox>("textBox1").Text);
        }
        finally
        {
            Environment.SetEnvironmentVariable("BOARD_VERSION", null);
            Environment.SetEnvironmentVariable("BOARD_HW_VERSION", null);
        }
    }

    [Fact]
    public void Update_SendsTheLoadedImageToTheBoard()
    {
        OpenPort();
        Assert.Equal(new[] { "提示: 请先加载固件" }, Click("update_button"));

        // Bytes follow i*7 truncated to a byte, so the image is not all zeros; for example, i=40
        // gives 280, stored as 24.
        File.WriteAllBytes(image, Enumerable.Range(0, 25000).Select(i => (byte)(i * 7)).ToArray());
        Click("download_button", image);
        Assert.Equal(image, Find<TextBox>("Fw_path_text").Text);

        Assert.Equal(new[] { "提示: 升级成功" }, Click("update_button"));
        var progress = Find<ProgressBar>("progressBar1");
        Assert.Equal(progress.Maximum, progress.Value);
        Assert.Equal("升级", Find<Button>("update_button").Text);
    }

    [Fact]
    public void Update_StopsWhereTheBoardDoesNotAnswer_AndLetsGoOfTheFile()
    {
        OpenPort();
        File.WriteAllBytes(image, new byte[15000]);
        Click("download_button", image);
        try
        {
            // Each BOARD_IGNORES value makes the update fail with a different message: first at
            // connecting, then at sending the firmware.
            Environment.SetEnvironmentVariable("BOARD_IGNORES", "0004");
            Assert.Equal(new[] { "提示: 连接失败" }, Click("update_button"));

            Environment.SetEnvironmentVariable("BOARD_IGNORES", "0009");
            Assert.Equal(new[] { "提示: 发送固件失败" }, Click("update_button"));
            // Opening with FileShare.None throws if the form still holds the image open after the
            // failed update.
            new FileStream(image, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
        finally
        {
            Environment.SetEnvironmentVariable("BOARD_IGNORES", null);
        }
    }

    [Fact]
    public void Update_OfAFileGoneSinceLoading_AsksToLoadItAgain()
    {
        OpenPort();
        File.WriteAllBytes(image, new byte[100]);
        Click("download_button", image);
        File.Delete(image);
        Assert.Equal(new[] { "提示: 固件文件不存在，请重新加载" }, Click("update_button"));
        // The stale path is cleared along with the prompt.
        Assert.Equal("", Find<TextBox>("Fw_path_text").Text);
    }

    [Fact]
    public void Replies_AreTakenOnlyFromWholeFramesWithTheirCrcLowByteFirst()
    {
        // The port is opened directly without the button; Receive delivers the bytes to it.
        var port = (app::System.IO.Ports.SerialPort)Field("serialPort1");
        port.PortName = "COM3";
        port.Open();
        // Noise, a 0x0108 frame with its CRC high byte first, then a 0x0109 frame in two pieces.
        port.Receive(new byte[] { 0x00, 0xB0, 0xB0, 0xDE, 0x01, 0x08, 0, 0, 0, 4, 9, 9, 9, 9, 0x35, 0x7B, 0xB0, 0xDE, 0x01, 0x09, 0, 0, 0, 2, 4 });
        // Each wait lets the receive handling run before the next piece arrives.
        Wait(50);
        port.Receive(new byte[] { 2, 0x8D, 0x86 });
        Wait(50);
        // The first frame is rejected and leaves textBox2 empty; the second frame is assembled
        // across both pieces and yields "4.2".
        Assert.Equal("", Find<TextBox>("textBox2").Text);
        Assert.Equal("4.2", Find<TextBox>("textBox1").Text);
    }

    [Fact]
    public void Heartbeat_IsAnswered()
    {
        OpenPort();
        // Zeroes the connect flag, then waits long enough for the heartbeat exchange to run and
        // set it back to 1.
        typeof(Form1).GetField("MBD_connect_flag", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, 0);
        Wait(1500);
        Assert.Equal(0, Field("MBD_up_flag"));
        Assert.Equal(1, Field("MBD_connect_flag"));
    }
}
