/*
 * Drives a firmware update of a device over a serial port using a framed request/reply protocol:
 * 0xB0 0xDE, a big-endian 16-bit command, a big-endian 32-bit payload length, the payload, then a
 * CRC-16. Button handlers write frames and then spin in Delay, which pumps messages so that
 * serialPort1_DataReceived's UI-thread callback can parse replies and DataProcess can set the
 * MBD_* flags the handlers poll. The update runs in a fixed order: 0x0006, connect 0x0001, request
 * 0x0004, a switch to 921600 baud tested with 0x0005, 0x0002, 10 KB data chunks, the file CRC-32,
 * then a wait for the success reply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Resources;
using System.IO;
using System.Threading;
using System.Globalization;

namespace COM_update
{
    public partial class Form1 : Form
    {
        //数据接收缓冲区
        private byte[] ReceiveByte = new byte[256];
        /// <summary>
        /// Holds received bytes across DataReceived callbacks until a whole frame has arrived, so a
        /// frame split over several reads is still parsed.
        /// </summary>
        private List<byte> buffer = new List<byte>();
        /// <summary>
        /// Polled after each 0x0006 request; a value of 1 ends the wait early and is reset to 0.
        /// </summary>
        private int boot_state = 0;
        /// <summary>
        /// Set to 1 by a 0x0101 reply; timer3_Tick answers it with a 0x0001 frame and clears it.
        /// </summary>
        private int MBD_up_flag = 0;
        /// <summary>
        /// Each MBD_* flag from here down follows one pattern: a handler sets it to 0, writes a
        /// request, then polls it while Delay pumps messages, and DataProcess sets it to 1 when the
        /// matching reply (0x0102 to 0x0107) arrives.
        /// </summary>
        private int MBD_connect_flag = 0;
        private int MBD_CRC_right_flag = 0;
        private int MBD_REC_up_bps_flag = 0;
        private int MBD_REC_up_bps_test_flag = 0;
        private int MBD_up_success_flag = 0;
        private int MBD_rec_frame_success_flag = 0;
        /// <summary>
        /// Path chosen in load_fw_button_Click; update_button_Click opens the file from this field
        /// and only checks Fw_path_text for emptiness.
        /// </summary>
        public static string filename;
        /// <summary>
        /// Lookup table for the reflected CRC-32 with polynomial 0xEDB88320, filled by
        /// GetCRC32Table before each file checksum.
        /// </summary>
        protected uint[] Crc32Table;                 /* CRC 余数表 */

        public Form1()
        {
            InitializeComponent();
        }

        // 延时
        private void Delay(int Millisecond)
        {
            // Busy-waits until Millisecond has elapsed, calling DoEvents on each pass so the
            // window stays responsive and queued BeginInvoke callbacks from
            // serialPort1_DataReceived run; every reply wait in this form depends on that, since
            // the flags are only set inside those callbacks.
            DateTime current = DateTime.Now;

            while (current.AddMilliseconds(Millisecond) > DateTime.Now)
            {
                Application.DoEvents();
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Restores the saved UI language: exactly "en" selects English, and any other stored
            // value falls back to simplified Chinese before the texts are loaded.
            if (String.Compare(MyApp.Default.Language, "en") == 0)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            }
            else
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CHS");
            }
            UpDataMainFormUILanguage();

            // Lists the serial ports present at start-up; comboBox2_DropDown refreshes the list
            // each time it opens.
            comboBox2.Items.AddRange(SerialPort.GetPortNames());

            if (this.comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }

            // Starts the tick that keeps the port button text in step with the port state and
            // answers heartbeats.
            timer3.Enabled = true;
        }

        //软件版本
        private void soft_Ver_button_Click(object sender, EventArgs e)
        {
            textBox2.Text = "";

            // Without an open port the request cannot be written, so the user is told to open it
            // first.
            if (false == this.serialPort1.IsOpen)
            {
                //获得窗口Form对应的资源指针
                ResourceManager rm = new ResourceManager(typeof(Form1));
                String pop_text_OpenCOM = rm.GetString("displayPop-up_prompt_text_OpenCOM");
                String pop_title = rm.GetString("displayPop-up_prompt_title_Tips");

                MessageBox.Show(pop_text_OpenCOM, pop_title);
                return;
            }

            // Requests the software version with command 0x0003; DataProcess shows the 0x0108
            // reply in textBox2.
            byte[] SendData = creat_data_frame(0x0003);
            serialPort1.Write(SendData, 0, 10);

            // Two 400 ms waits keep this handler pumping messages so the version reply can be
            // parsed before the click returns.
            Delay(400);
            Delay(400);
        }

        //打开串口
        private void open_COM_button_Click(object sender, EventArgs e)
        {
            //获得窗口Form对应的资源指针
            ResourceManager rm = new ResourceManager(typeof(Form1));
            String pop_title = rm.GetString("displayPop-up_prompt_title_Tips");

            try
            {
                textBox1.Text = "";
                textBox2.Text = "";

                // The button toggles: an open port is closed, otherwise the selected port is
                // opened.
                if (serialPort1.IsOpen)				//如果串口端口处于开启状态
                {
                    serialPort1.Close();				//关闭串口端口
                    open_COM_button.UseVisualStyleBackColor = true;
                    open_COM_button.Text = rm.GetString("displayOpen_COM");
                }
                else if (comboBox2.Text == "")				//如果选择下拉框没有值
                {
                    String pop_text = rm.GetString("displayPop-up_prompt_text_SelectCOM");
                    MessageBox.Show(pop_text, pop_title);
                    return;
                }
                else								//否则则开启串口
                {
                    serialPort1.PortName = comboBox2.Text;			//串口的端口名称
                    serialPort1.BaudRate = 115200;				//波特率
                    serialPort1.DataBits = 8;					//数据位
                    serialPort1.Parity = Parity.None;				//无校验位
                    serialPort1.StopBits = StopBits.One;			//一个停止位
                    // Raises DataReceived as soon as one byte is buffered, so partial frames
                    // collect in buffer and are completed by later reads.
                    serialPort1.ReceivedBytesThreshold = 1;			//接收
                    serialPort1.Open();

                    this.progressBar1.Value = 0;

                    // Sends 0x0006, then waits 300 ms plus up to 27 polls of 10 ms (270 ms) for
                    // boot_state to become 1.
                    byte[] SendData = creat_data_frame(0x0006);
                    serialPort1.Write(SendData, 0, 10);
                    Delay(300);
                    for (int i = 0; i < 27; i++)
                    {
                        if (boot_state != 1)
                        {
                            Delay(10);
                        }
                        else
                        {
                            boot_state = 0;
                            break;
                        }
                    }
                    Delay(300);

                    // Sends the connect frame 0x0001; its 0x0102 reply is not awaited in this
                    // handler.
                    SendData = creat_data_frame(0x0001);
                    serialPort1.Write(SendData, 0, 10);
                    Delay(300);

                    // The button is coloured and relabelled only after Open and both handshake
                    // writes succeed; any exception skips this and lands in the catch.
                    open_COM_button.BackColor = Color.DodgerBlue;
                    open_COM_button.Text = rm.GetString("displayClose_COM");
                }
            }
            catch
            {
                //获得窗口Form对应的资源指针
                ResourceManager rm1 = new ResourceManager(typeof(Form1));

                // Every exception in this handler, whether from Open or from a Write, shows the
                // same prompt.
                String pop_title1 = rm1.GetString("displayPop-up_prompt_title_Tips");
                String pop_text1 = rm1.GetString("displayPop-up_prompt_text_HaveOpenCOM");

                MessageBox.Show(pop_text1, pop_title1);
            }
        }

        /// <summary>
        /// Only records the chosen path; the file itself is read when the update starts.
        /// </summary>
        private void load_fw_button_Click(object sender, EventArgs e)
        {
            textBox1.Text = "";
            textBox2.Text = "";
            this.progressBar1.Value = 0;

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "BIN文件(*.bin)|*.bin";
            // Cancelling the dialog keeps the previous filename and path text.
            if (DialogResult.OK == dialog.ShowDialog())
            {
                filename = dialog.FileName;
                this.Fw_path_text.Text = filename;
            }
        }

        //升级
        private void update_button_Click(object sender, EventArgs e)
        {
            int i, j;
            byte[] read_buff = new byte[0];
            byte[] send_buff = new byte[0];
            int crc32_file = 0;
            // Every attempt starts at 115200 baud, because the early returns after the baud test
            // leave the port at 921600.
            serialPort1.BaudRate = 115200;
            textBox1.Text = "";
            textBox2.Text = "";
            FileInfo fileInfo = null;

            ResourceManager rm1 = new ResourceManager(typeof(Form1));
            String pop_title1 = rm1.GetString("displayPop-up_prompt_title_Tips");

            try
            {
                if (false == this.serialPort1.IsOpen)
                {
                    string pop_text;
                    pop_text = rm1.GetString("displayPop-up_prompt_text_OpenCOM");

                    MessageBox.Show(pop_text, pop_title1);
                    return;
                }
                if (Fw_path_text.Text == "")
                {
                    String pop_text;
                    pop_text = rm1.GetString("displayPop-up_prompt_text_loadFirmware");

                    MessageBox.Show(pop_text, pop_title1);
                    return;
                }
                fileInfo = new FileInfo(filename);
                if (fileInfo != null && fileInfo.Exists)
                {
                    //读取文件
                    progressBar1.Value = 0;
                    progressBar1.Minimum = 0;
                    // One progress step per 10240-byte chunk by integer division: a 25000-byte
                    // file gives Maximum 2 though it goes out in three chunks, and a file under
                    // 10240 bytes gives 0; the guard before each increment keeps Value within
                    // range.
                    progressBar1.Maximum = (Convert.ToInt32(fileInfo.Length) / (1024 * 10));

                    FileStream fs_1 = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    BinaryReader br_1 = new BinaryReader(fs_1);
                    i = (int)fs_1.Length;
                    read_buff = br_1.ReadBytes(i);
                    // CRC-32 of the whole file, computed once here and sent after the last chunk;
                    // the cast to int keeps the bit pattern for the byte shifts at the end.
                    crc32_file = (int)GetCRC32Str(read_buff, i);
                    br_1.Close();
                    fs_1.Close();
                }
                else
                {
                    String pop_text;
                    pop_text = rm1.GetString("displayPop-up_prompt_text_FileNonExistentAndRetry");

                    MessageBox.Show(pop_text, pop_title1);
                    this.Fw_path_text.Text = "";
                    return;
                }

                // Same step as when opening the port: 0x0006, then up to 270 ms of polling
                // boot_state.
                byte[] SendData = creat_data_frame(0x0006);
                serialPort1.Write(SendData, 0, 10);
                Delay(300);
                for (int bootready = 0; bootready < 27; bootready++)
                {
                    if (boot_state != 1)
                    {
                        Delay(10);
                    }
                    else
                    {
                        boot_state = 0;
                        break;
                    }
                }
                //signal
                SendData = creat_data_frame(0x0001);
                serialPort1.Write(SendData, 0, 10);
                // Drops whatever the driver holds at this moment; bytes already moved into buffer
                // by earlier callbacks are kept.
                serialPort1.DiscardInBuffer();
                Delay(10);

                // Waits for the 0x0102 connect reply for 40 rounds of 10 ms, about 400 ms, before
                // giving up.
                int connect_cnt = 0;
                MBD_connect_flag = 0;
                do
                {
                    Delay(10);
                    connect_cnt++;
                    if (connect_cnt >= 40)
                    {
                        String pop_text;
                        pop_text = rm1.GetString("displayPop-up_prompt_text_ConnectFailAndRetry");

                        MessageBox.Show(pop_text, pop_title1);
                        return;
                    }

                } while (MBD_connect_flag == 0);
                Delay(1000);

                //请求升级
                SendData = creat_data_frame(0x0004);
                serialPort1.Write(SendData, 0, 10);
                serialPort1.DiscardInBuffer();
                // Clearing the flag after the Write is still in time: replies are only parsed
                // inside DoEvents, and none runs between the Write and the Delay.
                MBD_REC_up_bps_flag = 0;
                Delay(300);
                if (MBD_REC_up_bps_flag == 1)
                {
                    // After the 0x0104 reply the host switches to 921600 baud, waits 200 ms and
                    // sends 0x0005 at the new rate; the update goes on only if a 0x0105 reply is
                    // parsed within 300 ms.
                    serialPort1.BaudRate = 921600;//变波特率
                    Delay(200);
                    //测试波特率正确性
                    SendData = creat_data_frame(0x0005);
                    serialPort1.Write(SendData, 0, 10);
                    serialPort1.DiscardInBuffer();
                    MBD_REC_up_bps_test_flag = 0;
                    Delay(300);
                    if (MBD_REC_up_bps_test_flag != 1)
                    {
                        String pop_text;
                        pop_text = rm1.GetString("displayPop-up_prompt_text_ConnectFail");
                        MessageBox.Show(pop_text, pop_title1);
                        return;
                    }

                }
                else
                {
                    String pop_text;
                    pop_text = rm1.GetString("displayPop-up_prompt_text_ConnectFail");

                    MessageBox.Show(pop_text, pop_title1);
                    return;
                }
                // Command 0x0002 precedes the data frames; no reply is awaited before the 200 ms
                // pause.
                SendData = creat_data_frame(0x0002);//准备开始升级
                serialPort1.Write(SendData, 0, 10);

                this.update_button.Text = rm1.GetString("displayUpdate_button_upgrading");
                Delay(200);

                //循环发送升级数据
                using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                // Reopens the file and sends it in chunks of at most 10240 bytes; a 25000-byte
                // file goes out as 10240, 10240 and 4520 bytes.
                i = (int)fs.Length;
                while (i > 0)
                {
                    // A full chunk while at least 10240 bytes remain; otherwise the remainder,
                    // where i % 10240 equals i because i is below 10240.
                    if ((i / (1024 * 10)) > 0)
                    {
                        j = 1024 * 10;
                    }
                    else
                    {
                        j = (i % (1024 * 10));
                    }
                    send_buff = br.ReadBytes(j);

                    // Data frame: header, command 0x0009, big-endian chunk length j, the j data
                    // bytes, then the CRC-16 of the first 8 + j bytes, high byte first; 20480
                    // bytes covers the largest frame of 10250.
                    byte[] send = new byte[20480];
                    send[0] = 0xB0;
                    send[1] = 0xDE;
                    send[2] = 0;
                    send[3] = 0x09;
                    send[4] = (byte)(j >> 24);
                    send[5] = (byte)(j >> 16);
                    send[6] = (byte)(j >> 8);
                    send[7] = (byte)(j);
                    for (int s = 0; s < j; s++)
                    {
                        send[8 + s] = send_buff[s];
                    }
                    UInt16 crc = crc16(send, (8 + j));//crc校验
                    send[8 + j] = (byte)(crc >> 8);
                    send[9 + j] = (byte)(crc);
                    // Cleared before the write so that only an acknowledgement (0x0107) arriving
                    // after it ends the wait below.
                    MBD_rec_frame_success_flag = 0;
                    serialPort1.Write(send, 0, (10 + j));

                    int break_flag = 0;
                    // Each of 3 tries checks the flag 5 times with 10 ms pauses and resends the
                    // frame if it is still unset, so a chunk is written up to 4 times and fails
                    // after about 150 ms without a 0x0107.
                    for (int try_it = 0; try_it < 3; try_it++)
                    {
                        for (int j4 = 0; j4 < 5; j4++)
                        {
                            if (MBD_rec_frame_success_flag == 1)
                            {
                                break_flag = 1;
                            }
                            if (break_flag == 1)
                            {
                                break;
                            }
                            Delay(10);
                        }
                        if (break_flag == 1)
                        {
                            break;
                        }
                        else
                        {
                            serialPort1.Write(send, 0, (10 + j));
                        }
                    }
                    // A chunk that was never acknowledged ends the update with an error message
                    // and a reset progress bar.
                    if (break_flag != 1)
                    {
                        String pop_text;
                        pop_text = rm1.GetString("displayPop-up_prompt_text_SendFileFail");

                        MessageBox.Show(pop_text, pop_title1);
                        progressBar1.Value = 0;
                        return;
                    }
                    // Pause and pump messages between chunks before counting progress and moving
                    // on.
                    Delay(100);
                    Application.DoEvents();
                    if (progressBar1.Value < progressBar1.Maximum)
                    {
                        progressBar1.Value++;
                    }
                    i = i - j;
                }

                this.update_button.Text = rm1.GetString("displayUpdate_button");
                serialPort1.DiscardInBuffer();
                Delay(400);

                //向Boot发送crc校验值
                byte[] SendData2 = new byte[14]{
                    0xB0,0xDE,
                    0x00,0x08,
                    0x00,0x00,0x00,0x04,//长度
                    0x00,0x00,0x00,0x00,//crc
                    0x00,0x00};//crc16
                // Checksum frame: command 0x0008, length 4, the file CRC-32 big-endian in bytes 8
                // to 11, then a CRC-16 over the first 12 bytes.
                SendData2[8] = (byte)(crc32_file >> 24);
                SendData2[9] = (byte)(crc32_file >> 16);
                SendData2[10] = (byte)(crc32_file >> 8);
                SendData2[11] = (byte)(crc32_file);
                UInt16 crc2 = crc16(SendData2, 12);//crc校验
                SendData2[12] = (byte)(crc2 >> 8);
                SendData2[13] = (byte)(crc2);
                // Cleared before the write; a 0x0103 reply sets it.
                MBD_CRC_right_flag = 0;
                serialPort1.Write(SendData2, 0, 14);

                br.Close();
                fs.Close();
                Delay(200);

                // Waits up to 50 rounds of 200 ms, about 10 s, for the 0x0103 reply to the
                // checksum.
                int timeout_cnt = 0;
                while (MBD_CRC_right_flag == 0)
                {
                    Delay(200);
                    timeout_cnt++;
                    if (timeout_cnt >= 50)
                    {
                        MessageBox.Show("获取CRC校验值超时，升级失败\r\n 请重启主板后再试\r\n", "提示");
                        serialPort1.BaudRate = 115200;
                        return;
                    }
                }

                // Then waits for 0x0106 for up to 1501 rounds of 10 ms, about 15 s; a count above
                // 1500 after the loop is treated as a timeout.
                connect_cnt = 0;
                MBD_up_success_flag = 0;
                do
                {
                    connect_cnt++;
                    Delay(10);

                    if (MBD_up_success_flag == 1)
                    {
                        MBD_up_success_flag = 0;
                        //升级成功
                        String pop_text_success;
                        pop_text_success = rm1.GetString("displayPop-up_prompt_text_UpdateSucess");

                        MessageBox.Show(pop_text_success, pop_title1);
                        // Both success and timeout put the port back to 115200 baud for later
                        // requests.
                        serialPort1.BaudRate = 115200;
                        break;
                    }
                } while (connect_cnt <= 1500);

                if (connect_cnt > 1500)
                {
                    String pop_text;
                    pop_text = rm1.GetString("displayPop-up_prompt_text_UpdateFail");
                    MessageBox.Show(pop_text, pop_title1);
                    serialPort1.BaudRate = 115200;
                }
            }
            catch
            {
                // Any exception during the update, such as a failed file read or port write,
                // closes the port, so it must be reopened, with its handshake frames, before
                // another try.
                String pop_text;
                pop_text = rm1.GetString("displayPop-up_prompt_text_UpdateFailAndRestart");

                MessageBox.Show(pop_text, pop_title1);

                progressBar1.Value = 0;
                serialPort1.Close();
                open_COM_button.UseVisualStyleBackColor = true;
            }
        }


        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // DataReceived fires on a worker thread. BeginInvoke moves reading and parsing
                // onto the UI thread, so buffer, ReceiveByte and the flags are only touched there.
                // A later callback may find 0 bytes because an earlier one already drained the
                // port, or find the port closed since it was queued.
                this.BeginInvoke(new EventHandler(delegate
                {
                    // 读取数据
                    if (false == serialPort1.IsOpen)
                    {
                        return;
                    }
                    // Reads everything the driver holds at once; one frame may arrive across
                    // several such reads.
                    int length = serialPort1.BytesToRead;
                    byte[] buf = new byte[length];
                    serialPort1.Read(buf, 0, length);
                    // 加入缓冲列表
                    buffer.AddRange(buf);
                    // 处理数据
                    while (buffer.Count >= 8)
                    {
                        // 检查数据头
                        if (buffer[0] == 0xB0 && buffer[1] == 0xDE)
                        {
                            // Big-endian payload length from bytes 4 to 7; a whole frame takes
                            // rec_len + 10 bytes, so a 4-byte payload gives 14.
                            int rec_len = (buffer[4] << 24) + (buffer[5] << 16) + (buffer[6] << 8) + buffer[7];

                            // 长度超出接收缓冲区，丢弃帧头重新同步
                            if (rec_len < 0 || rec_len > ReceiveByte.Length - 10)
                            {
                                buffer.RemoveAt(0);
                                continue;
                            }

                            // 数据还没到齐
                            if (buffer.Count < rec_len + 10)
                                break;
                            //数据全部出来
                            buffer.CopyTo(0, ReceiveByte, 0, (rec_len + 10));

                            //CRC校验
                            UInt16 crc = crc16(ReceiveByte, rec_len + 8);
                            // Received CRC-16 taken with byte rec_len + 8 as the low half and
                            // rec_len + 9 as the high half, compared with the CRC of everything
                            // before them.
                            UInt16 crc_rec = (UInt16)((ReceiveByte[rec_len + 8]) + (ReceiveByte[rec_len + 9] << 8));

                            //CRC错误
                            if (crc != crc_rec)
                            {
                                // Removes rec_len + 8 bytes from the front; any following bytes
                                // that do not start 0xB0 0xDE are then removed one at a time by
                                // the else branch.
                                buffer.RemoveRange(0, (rec_len + 8));

                            }
                            else
                            {
                                buffer.RemoveRange(0, (rec_len + 8));

                                //进行数据处理
                                for (int i = 0; i < (rec_len + 6); i++)
                                {
                                    // Shifts the frame left by 2 so the command sits at index 0,
                                    // the length at 2 to 5 and the payload from 6, the layout
                                    // DataProcess reads.
                                    ReceiveByte[i] = ReceiveByte[i + 2];
                                }

                                DataProcess(ReceiveByte);

                            }

                        }
                        else
                        {
                            // Skips one byte at a time until the buffer starts with 0xB0 0xDE,
                            // resynchronising after noise or a discarded frame.
                            buffer.RemoveAt(0);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                //获得窗口Form对应的资源指针
                ResourceManager rm1 = new ResourceManager(typeof(Form1));
                // Only the BeginInvoke call itself is inside this try; exceptions thrown by the
                // queued delegate occur later on the UI thread.
                String pop_title1 = rm1.GetString("displayPop-up_prompt_title_Tips");
                String pop_text1 = rm1.GetString("displayPop-up_prompt_title_COMDataAbnormal");

                MessageBox.Show((pop_text1 + ex.Message), pop_title1);
            }
        }

        private void comboBox2_DropDown(object sender, EventArgs e)
        {
            // Rebuilds the port list each time it opens so ports attached after start-up appear;
            // the first entry is selected, replacing the previous choice.
            comboBox2.Items.Clear();					//清空下拉框
            comboBox2.Items.AddRange(SerialPort.GetPortNames());		//搜索可用串口并添加到下拉框

            if (this.comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }
        }


        private void timer3_Tick(object sender, EventArgs e)
        {
            // Resets the button look and text whenever the port is closed, including after an
            // update error closed it.
            if (false == this.serialPort1.IsOpen)
            {
                open_COM_button.UseVisualStyleBackColor = true;
                //获得窗口Form对应的资源指针
                ResourceManager rm = new ResourceManager(typeof(Form1));

                string text1 = rm.GetString("displayOpen_COM");
                open_COM_button.Text = text1;
            }

            Application.DoEvents();

            // Answers a heartbeat: a 0x0101 reply set MBD_up_flag, and the next tick sends 0x0001
            // back once and clears it.
            if (true == this.serialPort1.IsOpen && MBD_up_flag == 1)//心跳包
            {
                byte[] SendData = creat_data_frame(0x0001);
                serialPort1.Write(SendData, 0, 10);
                MBD_up_flag = 0;
            }

        }


        private void hw_ver_button_Click(object sender, EventArgs e)
        {
            textBox1.Text = "";

            if (false == this.serialPort1.IsOpen)
            {
                //获得窗口Form对应的资源指针
                ResourceManager rm = new ResourceManager(typeof(Form1));

                String pop_text_OpenCOM = rm.GetString("displayPop-up_prompt_text_OpenCOM");
                String pop_title = rm.GetString("displayPop-up_prompt_title_Tips");

                MessageBox.Show(pop_text_OpenCOM, pop_title);
                return;
            }

            // Requests the hardware version with 0x0010; DataProcess shows the 0x0109 reply in
            // textBox1.
            byte[] SendData = creat_data_frame(0x0010);
            serialPort1.Write(SendData, 0, 10);

            Delay(400);
        }

        //语言切换到简体中文
        private void 中文ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves the choice in user settings so Form1_Load restores it on the next start, then
            // reloads the texts for the new culture.
            MyApp.Default.Language = "zh-CHS";
            MyApp.Default.Save();

            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CHS");
            UpDataMainFormUILanguage();
        }

        //语言切换到英语
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same steps as the Chinese item, with the culture "en".
            MyApp.Default.Language = "en";
            MyApp.Default.Save();

            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            UpDataMainFormUILanguage();
        }
        //语言界面更新函数
        private void UpDataMainFormUILanguage()
        {
            //获得窗口Form对应的资源指针
            ResourceManager rm = new ResourceManager(typeof(Form1));
            //工具栏
            UpDataMainFormToolBarLanguage(rm);
        }

        //语言栏更新函数
        private void UpDataMainFormToolBarLanguage(ResourceManager rm)
        {
            //通讯端口：
            label1.Text = rm.GetString("displayCOM");

            //加载固件
            download_button.Text = rm.GetString("displayLoad_Firmware");

            //固件：
            label4.Text = rm.GetString("displayFirmware");

            //软件版本：
            soft_Ver_button.Text = rm.GetString("displaySoftware_version");

            //硬件版本：
            hw_ver_button.Text = rm.GetString("displayHardware_version");

            //升级：
            update_button.Text = rm.GetString("displayUpdate_button");

            //升级步骤：
            label5.Text = rm.GetString("displayUpdataSteps");

            //正确选择com口并打开，点击加载固件，选择固件之后点击升级按钮1.选择固件文件2.升级
            textBox4.Text = rm.GetString("displayUpdataDetail");
        }

        //CRC校验
        public void GetCRC32Table()
        {
            // Builds the 256-entry reflected CRC-32 table: each byte value is shifted right 8
            // times, XORing in 0xEDB88320 whenever the low bit is set.
            uint Crc, i, j;
            Crc32Table = new uint[256];
            for (i = 0; i < 256; i++)
            {
                Crc = i;
                for (j = 8; j > 0; j--)
                {
                    if ((Crc & 1) == 1)
                        Crc = (Crc >> 1) ^ 0xEDB88320;
                    else
                        Crc >>= 1;
                }
                Crc32Table[i] = Crc;
            }
        }
        public uint GetCRC32Str(byte[] buffer, int len)
        {
            // The table is rebuilt on every call, so it is ready before first use; the result is
            // standard CRC-32, e.g. 0xCBF43926 for the ASCII bytes "123456789".
            GetCRC32Table();
            uint Crc = 0xFFFFFFFF;
            for (int i = 0; i < len; i++)
            {
                // Index the table with the low byte of Crc XOR the next input byte, then fold in
                // Crc shifted right 8 bits.
                Crc = ((Crc) >> 8) ^ Crc32Table[(byte)Crc ^ buffer[i]];
            }
            return Crc ^ 0xFFFFFFFF;
        }


        //数据处理
        void DataProcess(byte[] buffer)
        {
            // Command from the first two bytes, big-endian, since the caller has already dropped
            // the header; a command matching none of the branches below is ignored.
            UInt16 cmd = (UInt16)((buffer[0] << 8) + buffer[1]);

            //心跳包
            if (cmd == 0x0101)
            {
                MBD_up_flag = 1;
                return;
            }
            //连接
            if (cmd == 0x0102)
            {
                MBD_connect_flag = 1;
                return;
            }
            //CRC校验值
            if (cmd == 0x0103)
            {
                MBD_CRC_right_flag = 1;
                return;
            }
            //升级
            if (cmd == 0x0104)
            {
                MBD_REC_up_bps_flag = 1;
                return;
            }
            //波特率
            if (cmd == 0x0105)
            {
                MBD_REC_up_bps_test_flag = 1;
                return;
            }
            //升级成功
            if (cmd == 0x0106)
            {
                MBD_up_success_flag = 1;
                return;
            }
            //升级帧成功
            if (cmd == 0x0107)
            {
                MBD_rec_frame_success_flag = 1;
                return;
            }
            //版本信息
            if (cmd == 0x0108)
            {
                // Formats the 4 payload bytes at indexes 6 to 9 as dotted decimal, e.g. 1, 2, 0,
                // 15 gives 1.2.0.15.
                string str = "";
                for (int i = 0; i < 4; i++)
                {
                    str = str.Insert(str.Length, buffer[i + 6].ToString("D"));
                    if (i != 3)
                    {
                        str = str.Insert(str.Length, ".");
                    }
                }
                textBox2.Text = str;
                return;
            }
            //硬件版本
            if (cmd == 0x0109)
            {
                // Two payload bytes as dotted decimal, e.g. 3 and 10 gives 3.10.
                textBox1.Text = buffer[6].ToString("D") + "." + buffer[7].ToString("D");
                return;
            }
        }

        //CRC校验
        ushort crc16(byte[] addr, int num)
        {
            // CRC-16 with polynomial 0x1021, initial value 0xFFFF, MSB first and no final XOR (the
            // CCITT-FALSE variant, 0x29B1 for "123456789"), over the first num bytes of addr.
            ushort crc = 0xFFFF;

            for (int i = 0; i < num; ++i)
            {
                crc = (ushort)(crc ^ (ushort)(addr[i] << 8));
                for (ushort j = 0; j < 8; ++j)
                {
                    if ((crc & 0x8000) != 0)
                    {
                        crc = (ushort)((ushort)(crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc = (ushort)(crc << 1);
                    }
                }
                crc = (ushort)(crc & 0xffff);
            }
            return crc;
        }

        //创建数据帧
        private byte[] creat_data_frame(ushort data)
        {
            // Builds a 10-byte request with the command in bytes 2 and 3, a zero length and no
            // payload, then appends the CRC-16 of the first 8 bytes high byte first; 0x0003 gives
            // B0 DE 00 03 00 00 00 00 plus the CRC.
            byte[] send_data = new byte[10]{
                0xB0,0xDE,
                0,0,
                0,0,0,0,
                0,0};
            send_data[2] = (byte)((data) >> 8);
            send_data[3] = (byte)(data);
            UInt16 crc = crc16(send_data, 8);//crc校验
            send_data[8] = (byte)(crc >> 8);
            send_data[9] = (byte)(crc);
            return send_data;
        }
    }
}
