using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Windows;

namespace RENNORIO
{
    /// <summary>
    /// The download and install window that MainWindow opens when the user accepts an update:
    /// it downloads src_link to savapath while showing msg, then starts the downloaded file.
    /// </summary>
    public partial class Window1 : Window
    {
        public string src_link;
        public string savapath;
        public string msg;
        public string u_item;
        public string M_name;

        /// <summary>Downloading, installing and failed texts for the language codes "0" to "8".</summary>
        static readonly string[][] texts =
        {
            new[] { "下載中...", "安裝中...", "下載失敗。" },
            new[] { "下载中...", "安装中...", "下载失败。" },
            new[] { "Downloading...", "Installing...", "Download failed." },
            new[] { "ダウンロード中...", "インストール中...", "ダウンロードに失敗しました。" },
            new[] { "Загрузка...", "Установка...", "Ошибка загрузки." },
            new[] { "Téléchargement...", "Installation...", "Échec du téléchargement." },
            new[] { "Wird heruntergeladen...", "Wird installiert...", "Download fehlgeschlagen." },
            new[] { "다운로드 중...", "설치 중...", "다운로드 실패." },
            new[] { "Descargando...", "Instalando...", "Error en la descarga." },
        };
        string[] text = texts[2];

        public Window1()
        {
            InitializeComponent();
        }

        /// <summary>Picks the texts for a language code from MainWindow.language(); others get English.</summary>
        public void UiModify(string lang)
        {
            text = int.TryParse(lang, out int i) && i >= 0 && i < texts.Length ? texts[i] : texts[2];
        }

        private void w1_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(M_name))
                appTitle.Text = M_name;
            tb1.Text = msg;
            tb2.Text = text[0];
            var client = new WebClient();
            client.DownloadProgressChanged += (s, args) => pb.Value = args.ProgressPercentage;
            client.DownloadFileCompleted += Downloaded;
            client.DownloadFileAsync(new Uri(src_link), savapath);
        }

        private void Downloaded(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            if (e.Cancelled || e.Error != null)
            {
                tb2.Text = text[2];
                return;
            }
            tb2.Text = text[1];
            try
            {
                // The package's own installer (or the shell's handler for its type) does the install.
                Process.Start(new ProcessStartInfo(savapath) { UseShellExecute = true });
            }
            catch (Exception)
            {
                tb2.Text = text[2];
                return;
            }
            Close();
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Environment.Exit(Environment.ExitCode);
        }
    }
}
