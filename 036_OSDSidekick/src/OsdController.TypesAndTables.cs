/*
 * Declares the data types and static lookup tables that the OsdController partial class works
 * with. These are a per-model table that pairs each monitor model string with a function code and
 * a flag word, a shared static lock object, small structs carrying event-switch and update values,
 * two callback delegate signatures, and one label array per language. No logic runs here: every
 * member is either a type definition or a static field initializer, which runs once before the
 * class's statics are first used. The language arrays are aligned by index, so code that picks a
 * label by position can change language by changing only which array it reads.
 */
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using Microsoft.Win32;
using System.Collections.Generic;
using System.ServiceProcess;
using System.IO.Ports;
using System.Net.WebSockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Management;
using System.Net.Sockets;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// One row of FunctionExtras, binding a model string to two raw numeric values. It is a
        /// mutable value type. Reading FunctionExtras[i] into a local gives a copy, so changing
        /// that local leaves the table as it was. Assigning through FunctionExtras[i].ExtraFlags
        /// writes into the array element itself.
        /// </summary>
        public struct fun_extra
        {
            /// <summary>
            /// Stored as ulong. The table writes it sometimes in decimal and sometimes in hex, and
            /// both forms can give the same value: 0x438 is 4*256 + 3*16 + 8 = 1080, the same code
            /// the M32Q row uses.
            /// </summary>
            public ulong FunctionCode;
            /// <summary>
            /// The model string for the row, with its exact spacing and suffixes. "M32U" and
            /// "M32U_1", or "G27F 2" and "G27F 2_1", are separate rows that can hold different
            /// codes or flags.
            /// </summary>
            public string model;
            /// <summary>
            /// Written as a plain number in most rows, and once as an OR of two bits: 1 | 512
            /// evaluates to 513 (0x201). Larger values such as 0x250 contain several bits at once
            /// (0x200 + 0x40 + 0x10), and 0x000 has none set.
            /// </summary>
            public ulong ExtraFlags;

            /// <summary>
            /// Copies the three arguments into the fields as given, with no checks. Any ulong is
            /// accepted, and so is a null or empty model.
            /// </summary>
            public fun_extra(ulong functionCode, string model, ulong extraFlags)
            {
                this.FunctionCode = functionCode;
                // The this. prefix is what makes this line reach the field. The parameter has the
                // same name, so without the prefix the parameter would be assigned to itself and
                // the field would stay null.
                this.model = model;
                this.ExtraFlags = extraFlags;
            }
        }
        /// <summary>
        /// Rows are kept in declaration order, and model names are not unique keys. G34WQCP and
        /// GO27Q32 each appear twice with identical values. G27Q, G27F and M27F each appear twice
        /// with different pairs: G27Q has 1082/0x000 and also 0x38/0x22, and M27F has 1082/0x000
        /// and also 48/0x30. For these models, a name alone does not pick one row. The field is
        /// public, static and not readonly, so other code can overwrite individual rows or replace
        /// the whole array at run time.
        /// </summary>
        public static fun_extra[] FunctionExtras = new fun_extra[]
        {
            //M27Q2 \ M27Q3
            new fun_extra(1145 , "M27Q2", 0x200),
            new fun_extra(1145 , "M27Q3", 0x200),
            new fun_extra(1144 , "M27UP", 0x200),
            new fun_extra(3833 , "CO49DQ", 0x250),
            new fun_extra(3833 , "MO34WQC", 0x250),
            new fun_extra(3833 , "MO34WQC2", 0x250),
            new fun_extra(3793 , "MO27Q2", 0x250),
            new fun_extra(3793 , "MO27Q3", 0x250),
            new fun_extra(3793 , "MO27Q2_1", 0x250),
            new fun_extra(3833 , "FO32U", 0x250),
            new fun_extra(3833 , "FO32U2", 0x250),
            new fun_extra(3833 , "FO32U2P", 0x250),
            new fun_extra(3833 , "FO27Q3", 0x250),
            new fun_extra(3833 , "FO27Q2", 0x250),
            new fun_extra(3833 , "FO27Q5P", 0x250),
            new fun_extra(3793 , "MO32U", 0x250),
            new fun_extra(3801 , "MO32U_1", 0x250),
            new fun_extra(3793,"MO32U2", 0x250),
            new fun_extra(3793,"MO32U24", 0x250),
            new fun_extra(3793,"MO32U24_1",0x250),
            new fun_extra(3793, "GO32U18", 0x250),
            new fun_extra(3793, "MO32U18", 0x250),
            new fun_extra(3793,"G32QC26MT",0x250),
            new fun_extra(3793,"MO27U2",0x250),
            new fun_extra(3793,"MO27U2_1",0x250),
            new fun_extra(3793,"MO27Q2A",0x250),
            new fun_extra(3792,"MO27Q28G",0x250),
            new fun_extra(3792,"MO27Q28GR",0x250),
            new fun_extra(3281,"GO27Q24",0x250),
            new fun_extra(3281,"GO27Q24G",0x250),
            new fun_extra(3281,"GO27Q24A",0x250),
            new fun_extra(1272 , "M32UP", 0x200),
            
            new fun_extra(1080 , "M32Q", 0x000),
            new fun_extra(3256 , "FO48U", 0x100),
            new fun_extra(0x3a , "G27F 2", 0x000),
            new fun_extra(0x3a , "G27F 2_1", 0x000),
            new fun_extra(0x3a , "G24F 2", 0x300),
            new fun_extra(0xba , "G24F 2_1", 0x300),
            new fun_extra(1082 , "G27Q", 0x000),
            new fun_extra(1082 , "G27F", 0x000),
            new fun_extra(1082 , "M27F", 0x000),
            new fun_extra(1150 , "GS27F2", 1),
            new fun_extra(1150 , "GS27F", 17),
            new fun_extra(1150 , "GS27Q", 17),
            new fun_extra(1150 , "GS27QA", 97),
            new fun_extra(1150 , "GS27FA", 1),
            new fun_extra(1150, "GS27Q X", 1),
            new fun_extra(1150 , "G27Q24", 1),
            new fun_extra(1150, "GS27QXA", 1),
            new fun_extra(1150, "GS27FC", 17),
            new fun_extra(1790, "GS27FCA", 1 | 512),
            new fun_extra(1150, "GS27FC2", 1),
            new fun_extra(1150 , "GS25F2", 1),
            
            new fun_extra(1662, "GS25F14", 1),
            new fun_extra(1662, "GS24F14", 1),
            new fun_extra(1662, "GS24F14A", 1),

            new fun_extra(1150 , "GS25F2A", 1),
            new fun_extra(1150 , "G25F2A", 1),
            new fun_extra(1150 , "G25F2", 1),
            new fun_extra(1150, "GS27QC", 17),
            new fun_extra(1150, "GS27QCA", 1),
            new fun_extra(1150, "GS32Q", 17),
            new fun_extra(1150, "GS32QA", 1),
            new fun_extra(1150, "GS32QC", 17),
            new fun_extra(1150, "GS32QCA", 1),
            new fun_extra(1150, "GS34WQC", 17),
            new fun_extra(1150, "GS34WQC2", 17),
            new fun_extra(1150, "GS34WQCA", 1),
            new fun_extra(1150 , "G34WQC2", 1),
            new fun_extra(1150 , "G34WQCP", 1),
            new fun_extra(1150 , "G34WQCP", 1),
            new fun_extra(3833,"MO34WQC36",0x250),
            new fun_extra(3833, "G34WQC24M", 0x250),
            new fun_extra(1150 , "GS27U", 1),
            new fun_extra(1662, "G27QX", 0x0001),
            new fun_extra(1662, "G27QA", 0x0001),
            new fun_extra(1662, "G27Q3", 0x0001),
            new fun_extra(1662, "G27Q2", 0x0000),
            new fun_extra(1662, "G27Q20", 0x0001),
            new fun_extra(1662, "G27UP", 0x0000),
            new fun_extra(1662, "G27U", 0x0000),
            new fun_extra(1662, "GO27Q32", 0x0001),
            new fun_extra(1662, "G27UA", 0x0001),
            new fun_extra(1662, "G27Q26", 0x0001),
            new fun_extra(1662, "G27Q26MT", 0x0001),
            new fun_extra(1662, "GO27Q32", 0x0001),
            new fun_extra(1662, "GO27U16", 0x0001),
            new fun_extra(1662, "G27U14", 0x0001),
            new fun_extra(1662, "G27Q24T", 0x0001),
            new fun_extra(1662, "G27QC26MT", 0x0001),
            new fun_extra(1662, "GO25Q24G", 0x0001),
            new fun_extra(1662, "G25F30T", 0x0001),
            new fun_extra(1662, "FO32U24", 0x0001),
            new fun_extra(1662, "FO32U16G", 0x0001),

            new fun_extra(1144 , "M27QA", 0x0000),
            new fun_extra(1913 , "M27UA", 0x0000),
            new fun_extra(184 , "FI25F", 0x122),

            new fun_extra(0x438 , "G32QC", 0x22),
            new fun_extra(0x38 , "FI27Q X", 0x2),

            new fun_extra(0x38 , "G27Q", 0x22),
            new fun_extra(0x38 , "G27F", 0x22),

            new fun_extra(48 , "FI27Q", 0x20),

            new fun_extra(48 , "AD27QD", 0x20),
            new fun_extra(48 , "KD25F", 0x20),
            new fun_extra(48 , "CV27Q", 0x20),
            new fun_extra(0xB0 , "FI27Q-X", 0x120),
            new fun_extra(48 , "CV27F", 0x20),

            new fun_extra(48 , "M27F", 0x30),

            new fun_extra(0xb0 , "G32QC A", 0x340),
            new fun_extra(0xb0 , "G32QC A_1", 0x340),

            new fun_extra(0xb0 , "G32QC A_2", 0x340),

            new fun_extra(0x4b8 , "M32UC", 0x300),
            new fun_extra(0x4b8 , "M27Q X", 0x300),
            new fun_extra(0x4b8 , "M27Q X_1", 0x300),
            new fun_extra(0x538 , "G24F", 0x000),
            new fun_extra(0x538 , "G27FC V2", 0x000),
            new fun_extra(0x538 , "M27FC", 0x000),
            new fun_extra(0x538 , "M27QC", 0x000),
            new fun_extra(0x538 , "M27U", 0x000),
            new fun_extra(0x538 , "M28U", 0x000),
            new fun_extra(0x538 , "FI32Q", 0x000),
            new fun_extra(0x538 , "FI32U", 0x000),
            new fun_extra(0x538 , "M32U", 0x000),
            new fun_extra(0x538 , "M32U_1", 0x000),
            new fun_extra(0x538 , "FI32Q X", 0x000),
            new fun_extra(0x538 , "FV43U", 0x000)

        };

        /// <summary>
        /// A single static object, so every OsdController instance that locks on it shares one
        /// monitor, and a lock held by one instance blocks all the others. It is private by default
        /// but not readonly, so reassigning it would leave code locking on different objects.
        /// </summary>
        static object program_lock = new object();
        
        /// <summary>
        /// Six int fields with no range checks. A value created with new Event_Switch() or default
        /// has every field at 0.
        /// </summary>
        public struct Event_Switch
        {
            public int sRGB_Not;
            public int sRGB_FreeSync;
            public int sRGB_ColorVib;
            public int Standard_Brightness;
            public int Standard_Contrast;
            public int init_en;
        }

        /// <summary>
        /// Callback signature that receives a List of MonitorItem. Because List is a reference
        /// type, a handler gets the same list object the caller passed in, so changes a handler
        /// makes to its contents are visible to the caller after the call.
        /// </summary>
        public delegate void DDC_EventPrototype(List<Monitor_Comm_Lib.MonitorItem> ddc_en);

        /// <summary>
        /// Callback signature taking a single string; the type allows null to be passed.
        /// </summary>
        public delegate void RecivedCommandDelegate(string str);

        /// <summary>
        /// Groups the values for one update entry. Created with new Update_args(), its int fields
        /// (update_index, MapWeb_ID, status) start at 0 and its string fields start as null.
        /// </summary>
        public struct Update_args
        {
            public int update_index;
            public string Update_model;
            public string Update_file_name;
            public int MapWeb_ID;
            public int status;  
        }
        /// <summary>
        /// Reference order for all the label arrays: the same index holds the same item in every
        /// language. For example, index 0 is "ON" and index 9 is "Brightness" here, "Luminosité" in
        /// French and "Brillo" in Spanish. Labels are not unique within an array ("Medium" sits at
        /// 17 and again at 21, and "Custom" appears several times), so a label string alone cannot
        /// be mapped back to one position. Inserting or removing an entry in one array shifts every
        /// later index, so all arrays have to change together to stay aligned.
        /// </summary>
        public static string[] English = new string[] { "ON", "OFF", "Standby ON", "Aim Stabilizer", "Black Equalizer", "Low Blue Light", "Volume", "Input", "Contrast", "Brightness", "Picture Mode", "KVM+", "Left-Top", "Right-Top", "Left-Bottom", "Right-Bottom", "Small", "Medium", "Large", "Very High", "High", "Medium", "Low", "Very Low", "Standard", "FPS", "RTS/RPG", "Movie", "Reader", "sRGB", "Custom 1", "Custom 2", "Custom 3", "Off", "Smart OD", "Picture Quality", "Balanced", "Speed", "Cool", "Normal", "Warm", "Brightness +", "Brightness -", "Contrast +", "Contrast -", "Black Equalizer +", "Black Equalizer -", "AIM Stabilizer (ON/OFF)", "Crosshair (ON/OFF)", "Refresh Rate (ON/OFF)", "Counter (OFF)", "Counter (-)", "Counter (Start/+)", "Timer (OFF)", "Timer (Pause/Continue)", "Timer (Start/Reset)", "Dashboard (ON/OFF)", "Picture Mode (FPS)", "Picture Mode (RTS/RPG)", "Picture Mode (Movie)", "Picture Mode (Reader)", "Picture Mode (Standard)", "Picture Mode (sRGB)", "ANC (ON/OFF)", "CrossImage 1", "CrossImage 2", "CrossImage 3", "CrossImage 4", "Left-Top", "Left-Center", "Left-Bottom", "Right-Top", "Right-Center", "Right-Bottom", "UP", "DOWN", "Picture Mode (MOBA)", "Picture Mode (RPG)", "Picture Mode (Racing)", "MOBA", "RPG", "Racing", "ECO", "Custom", "Crosshair", "Picture Mode (Custom)", "Picture Mode (ECO)", "Picture Mode (Gaming)", "Custom", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Follows the English positions. Some slots keep the English text (FPS, sRGB, Smart OD),
        /// and the final two entries, Eagle Eye and Night Vision, are identical in every language
        /// array.
        /// </summary>
        public static string[] French = new string[] { "ON", "OFF", "Automatique", "Stabilisateur de visée", "Egaliseur de noir", "Egaliseur de noir", "Volume", "Entrée", "Contraste", "Luminosité", "Mode d'image", "KVM+", "Haut-gauche", "Haut-droite", "Bas-gauche", "Bas-droite", "Petit", "Moyen", "Grand", "Très haut", "Haut", "Moyen", "Faible", "Très faible", "Standard", "FPS", "RTS/RPG", "Film", "Lecture", "sRGB", "Personnalisé 1", "Personnalisé 2", "Personnalisé 3", "Off", "Smart OD", "Qualité d'image", "Equilibré", "Vitesse", "Froid", "Normal", "Chaud", "Luminosité +", "Luminosité -", "Contraste +", "Contraste -", "Egaliseur noir +", "Egaliseur noir -", "Stabilisateur de visée (ON/OFF)", "Réticule (ON/OFF)", "Taux de rafraîchissement (ON/OFF)", "Compteur (OFF)", "Compteur (-)", "Compteur (Démarrer/+)", "Timer (OFF)", "Timer (Pause/Continuer)", "Timer (Démarrer/Réinitialiser)", "Tableau de bord", "Mode image (FPS)", "Mode image (RTS/RPG)", "Mode image (Film)", "Mode image (Reader)", "Mode image (Standard)", "Mode image (sRGB)", "ANC (ON/OFF)", "Image réticule 1", "Image réticule 2", "Image réticule 3", "Image réticule 4", "Haut-gauche", "Centre-gauche", "Bas-gauche", "Haut-Droite", "Centre-Droite", "Bas-Droite", "Haut", "Bas", "Mode d'image (MOBA)", "Mode d'image (RPG)", "Mode d'image (Course)", "MOBA", "RPG", "Course", "ECO", "Personnalisé", "Réticule", "Mode image (Personnalisé)", "Mode image (ECO)", "Mode image (Jeu)", "Personnalisé", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Uses words rather than ON/OFF at indexes 0 and 1. Index 33 repeats "Apagado" from index
        /// 1, matching English, where slot 1 is "OFF" and slot 33 is "Off".
        /// </summary>
        public static string[] Spanish = new string[] { "Encendido", "Apagado", "Amigable", "Aim Stabilizer", "Black Equalizer", "Luz azul baja", "Volumen", "Entrada", "Contraste", "Brillo", "Modo de imagen", "KVM+", "Parte superior izquierda", "Parte superior derecha", "Parte inferior izquierda", "Parte inferior derecha", "Pequeño", "Medio", "Largo", "Muy alto", "Alto", "Medio", "Bajo", "Muy bajo", "Estándar", "FPS", "RTS/RPG", "Película", "Lector", "sRGB", "Personalizado 1", "Personalizado 2", "Personalizado 3", "Apagado", "Smart OD", "Calidad de la imagen", "Equilibrado", "Velocidad", "Fresco", "Normal", "Caliente", "Brillo +", "Brillo -", "Contraste +", "Contrate -", "Black Equalizer +", "Black Equalizer -", "AIM Stabilizer (ON/OFF)", "Crosshair (ON/OFF)", "Refresh Rate (ON/OFF)", "Contador (Off)", "Contador (-)", "Contador(Iniciar/+)", "Temporizador (Off)", "Temporizador (Pausar/Continuar)", "Temporizador (Iniciar/Reiniciar)", "Tablero de mandos (On/Off)", "Modo de imagen (FPS)", "Modo de imagen (RTS/RGB)", "Modo de imagen (Película)", "Modo de imagen (Lector)", "Modo de imagen (Estándar)", "Modo de imagen (sRGB)", "ANC (ON/OFF)", "Imagen cruzada 1", "Imagen cruzada 2", "Imagen cruzada 3", "Imagen cruzada 4", "Parte superior izquierda", "Centro izquierda", "Parte inferior izquierda", "Parte superior derecha", "Centro derecha", "Parte inferior derecha", "Arriba", "Abajo", "Modo de imagen (MOBA)", "Modo de imagen (RPG)", "Modo de imagen (Racing)", "MOBA", "RPG", "Racing", "ECO", "Personalizado", "Crosshair", "Modo de imagen (Personalizado)", "Modo de imagen (ECO)", "Modo de imagen (Juego)", "Personalizado", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Several entries begin with a space, such as " Автоматически" and " Малый", and one
        /// contains a run of spaces. That whitespace is part of the stored label and is carried
        /// into anything that shows or compares it.
        /// </summary>
        public static string[] Russian = new string[] { "Вкл.", "Выкл.", " Автоматически", "Стабилизация изображения", "Эквалайзер черного", "Уровень излучения синего", "Громкость", "Вход", "Контраст", "Яркость", "Видеорежим", "Настройки KVM", "Слева вверху", "Справа вверху", "Слева внизу", "Справа внизу", " Малый", " Средний", "Большой", "Очень высокий", "Высокий", "Средний", "Низкий", "Очень низкий", "Стандартный", "Режим FPS", "Режим RTS/RPG", "Режим Фильмы", "Режим Чтение", "Режим sRGB", "Шаблон перекрестия 1", "Шаблон перекрестия 2", "Шаблон перекрестия 3", "Выкл.", "Виджет Smart OD", "Качество изображения", "Баланс", "Интенсивность", "Холоднее", "Стандартная", "Теплее", "Яркость +", "Яркость -", "Контраст +", "Контраст -", "Эквалайзер черного +", "Эквалайзер черного -", "Стабилизация изображения (Вкл./Выкл.)", "Перекрестие (Вкл./Выкл.)", "Частота обновления (Вкл./Выкл.)", "Счетчик (Выкл.)", "Счетчик (-)", "Счетчик (Старт/+)", "Таймер (Выкл.)", "Таймер (Пауза/Продолжить)", "Таймер   (Старт/Перезапустить)", "Информационная панель (Вкл./Выкл.)", "Видеорежим (FPS)", "Видеорежим (RTS/RGB)", "Видеорежим (Фильмы)", "Видеорежим (Чтение)", "Видеорежим (Стандартный)", "Видеорежим (sRGB)", "Функция шумоподавления (Вкл./Выкл.)", "Шаблон перекрестия 1", "Шаблон перекрестия 2", "Шаблон перекрестия 3", "Шаблон перекрестия 4", "Слева вверху", "Слева в центре", "Слева внизу", "Справа вверху", "Справа в центре", "Справа внизу", " Вверх", " Вниз", "Видеорежим (MOBA)", "Видеорежим (RPG)", "Видеорежим (Гонки)", "MOBA", "RPG", "Гонки", "ECO", "Шаблон перекрестия", "Перекрестие", "Видеорежим (Шаблон перекрестия)", "Видеорежим (ECO)", "Видеорежим (Игра)", "Шаблон перекрестия", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Follows the English positions. Some slots keep English text, such as Small, Medium,
        /// Large and Custom 1 to Custom 3, while their neighbours are translated.
        /// </summary>
        public static string[] Korean = new string[] { "ON", "OFF", "스탠바이 ON", "에임 스테빌라이저", "이퀄라이저", "낮은 블루 라이트", "음량", "입력", "명암비", "밝기", "사진모드", "KVM 설정", "좌측-상단", "우측-상단", "좌측-하단", "우측-하단", "Small", "Medium", "Large", "매우 높음", "높음", "중간", "낮음", "매우 낮음", "기본모드", "FPS모드", "RTS/RPG모드", "영화모드", "읽기모드", "sRGB모드", "Custom 1", "Custom 2", "Custom 3", "Off", "스마트 OD", "화질 우선", "밸런스", "속도 우선", "Cool", "Normal", "Warm", "밝기 +", "밝기 -", "명암비 +", "명암비 -", "블랙 이퀄라이저 +", "블랙 이퀄라이저 -", "에임 스테빌라이저 (ON/OFF)", "크로스헤어 (ON/OFF)", "주사율 (ON/OFF)", "카운터 (OFF)", "카운터 (-)", "카운터(Start/ +)", "타이머 (OFF)", "타이머 (일시정지/재생)", "타이머(시작/리셋)", "대쉬보드 (ON/OFF)", "사진 모드 (FPS)", "사진 모드 (RTS/RPG)", "사진 모드 (영화)", "사진 모드 (리더)", "사진 모드 (스탠다드)", "사진 모드 (sRGB)", "ANC (ON/OFF)", "CrossImage 1", "CrossImage 2", "CrossImage 3", "CrossImage 4", "좌측-상단", "좌측-중앙", "좌측-하단", "우측-상단", "우측-중앙", "우측-하단", "위", "아래", "사진모드(MOBA)", "사진모드(RPG)", "사진모드(Racing)", "MOBA", "RPG", "Racing", "ECO", "Custom", "크로스헤어", "사진 모드 (Custom)", "사진 모드 (ECO)", "사진 모드 (게임)", "Custom", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Gemem follows the same positions, for example index 8 "Kontrast" and index 9
        /// "Helligkeit", and it includes the same repeated entries as English.
        /// </summary>
        public static string[] Gemem = new string[] { "An", "Aus", "Freundlich", "Aim Stabilisator", "Black Equalizer", "Geringes Blaulicht", "Lautstärke", "Eingang", "Kontrast", "Helligkeit", "Bildmodus", "KVM+", "Links-oben", "Rechts-oben", "Links-unten", "Rechts-unten", "Klein", "Mittel", "Groß", "Sehr hoch", "Hoch", "Mittel", "Gering", "Sehr gering", "Standard", "FPS", "RTS/RPG", "Film", "Lesen", "sRGB", "Custom 1", "Custom 2", "Custom 3", "Aus", "Smart OD", "Bildqualität", "Ausgewogen", "Geschwindigkeit", "Kalt", "Normal", "Warm", "Helligkeit +", "Helligkeit -", "Kontrast +", "Kontrast -", "Black Equalizer +", "Black Equalizer -", "Aim Stabilisator (An/Aus)", "Fadenkreuz (An/Aus)", "Wiederholrate (An/Aus)", "Counter (Aus)", "Counter (-)", "Counter (Start/+)", "Timer (Aus)", "Timer (Pause/Fortsetzen)", "Timer (Start/Reset)", "Dashboard (An/Aus)", "Bildmodus (FPS)", "Bildmodus (RTS/RPG)", "Bildmodus (Film)", "Bildmodus (Lesen)", "Bildmodus (Standard)", "Bildmodus (sRGB)", "ANC (An/Aus)", "CrossImage 1", "CrossImage 2", "CrossImage 3", "CrossImage 4", "Links-oben", "Links-Mitte", "Links-unten", "Rechts-oben", "Rechts-Mitte", "Rechts-unten", "Hoch", "Runter", "Bildmodus(MOBA)", "Bildmodus(RPG)", "Bildmodus(Racing)", "MOBA", "RPG", "Racing", "ECO", "Custom", "Fadenkreuz", "Bildmodus (Custom)", "Bildmodus (ECO)", "Picture Mode (Gaming)", "Custom", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Follows the English positions. Slots 17 and 21 both hold "中", mirroring the two "Medium"
        /// entries in the English array.
        /// </summary>
        public static string[] Japanese = new string[] { "ON", "OFF", "待機オン", "エイムスタビライザー", "ブラックイコライザー", "低ブルーライト", "音量", "入力", "コントラスト", "明るさ", "画像モード", "KVM 設定", "左上", "右上", "左下", "右下", "小", "中", "大", "最高", "高", "中", "低", "最低", "標準", "FPS", "RTS/RPG", "映画", "リーダー", "sRGB", "カスタム 1", "カスタム 2", "カスタム 3", "Off", "自動", "画質優先", "バランス", "速度優先", "冷色", "標準", "暖色", "明るさ +", "明るさ -", "コントラスト +", "コントラスト -", "ブラックイコライザー +", "ブラックイコライザー -", "エイムスタビライザー (ON/OFF)", "クロスヘア (ON/OFF)", "リフレッシュレート (ON/OFF)", "カウンター (OFF)", "カウンター (-)", "カウンター (開始/+)", "タイマー (OFF)", "タイマー (一時停止/続行)", "ゲームタイマー(開始/リセット)", "ダッシュボード (ON/OFF)", "画像モード (FPS)", "画像モード (RTS/RGB)", "画像モード (映画)", "画像モード (リーダー)", "画像モード (標準)", "画像モード (sRGB)", "ANC (ON/OFF)", "クロスイメージ 1", "クロスイメージ 2", "クロスイメージ 3", "クロスイメージ 4", "左上", "左中央", "左下", "右上", "右中央", "右下", "上", "下", "画像モード(MOBA)", "画像モード(RPG)", "画像モード(Racing)", "MOBA", "RPG", "Racing", "ECO", "カスタム", "クロスヘア", "画像モード (カスタム)", "画像モード (ECO)", "画像モード (ゲーミング)", "カスタム", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Aligned entry for entry with SimplifiedChinese below. The two differ in character forms,
        /// and both use single-character "左" and "右" at the slots where English has Left-Center and
        /// Right-Center.
        /// </summary>
        public static string[] TraditionalChinese = new string[] { "開", "關", "待機開啟", "穩定瞄準功能", "黑平衡", "低藍光", "音量", "輸入", "對比", "亮度", "影像模式", "KVM設定", "左上", "右上", "左下", "右下", "小", "中", "大", "超高", "高", "中", "低", "超低", "預設模式", "FPS 模式", "RTS/RPG 模式", "電影模式", "閱讀模式", "sRGB 模式", "使用者模式 1", "使用者模式 2", "使用者模式 3", "關", "自動", "畫質優先", "平衡優先", "速度優先", "冷色調", "標準", "暖色調", "亮度增加", "亮度減少", "對比增加", "對比減少", "黑平衡增加", "黑平衡減少", "穩定瞄準功能 (開/關)", "準心 (開/關)", "更新頻率 (開/關)", "計數器 (關)", "計數器 (減少)", "計數器 (開始/增加)", "計時器 (關)", "計時器 (暫停/繼續)", "計時器 (啟動/重置)", "系統資訊窗 (開/關)", "影像模式 (FPS)", "影像模式 (RTS/RGB)", "影像模式 (電影)", "影像模式 (閱讀)", "影像模式 (標準)", "影像模式 (sRGB)", "抗噪功能 (開/關)", "準心圖樣 1", "準心圖樣 2", "準心圖樣 3", "準心圖樣 4", "左上", "左", "左下", "右上", "右", "右下", "上", "下", "影像模式 (MOBA)", "影像模式 (RPG)", "影像模式 (Racing)", "MOBA 模式", "RPG 模式", "競速模式", "ECO 模式", "使用者模式", "準心", "影像模式 (使用者模式)", "影像模式 (ECO)", "影像模式 (遊戲模式)", "使用者模式", "Eagle Eye", "Night Vision" };
        /// <summary>
        /// Same positions as TraditionalChinese and English. Any new label added to the other
        /// arrays needs a matching entry here at the same index.
        /// </summary>
        public static string[] SimplifiedChinese = new string[] { "开", "关", "待机开启", "稳定瞄准功能", "黑平衡", "低蓝光", "音量", "输入", "对比", "亮度", "影像模式", "KVM设定", "左上", "右上", "左下", "右下", "小", "中", "大", "超高", "高", "中", "低", "超低", "默认模式", "FPS 模式", "RTS/RPG 模式", "电影模式", "阅读模式", "sRGB 模式", "用户模式 1", "用户模式 2", "用户模式 3", "关", "自动", "画质优先", "平衡优先", "速度优先", "冷色调", "标准", "暖色调", "亮度增加", "亮度减少", "对比增加", "对比减少", "黑平衡增加", "黑平衡减少", "稳定瞄准功能 (开/关)", "准心 (开/关)", "更新频率 (开/关)", "计数器 (关)", "计数器 (减少)", "计数器 (开始/增加)", "定时器 (关)", "定时器 (暂停/继续)", "定时器 (启动/重置)", "系统信息窗 (开/关)", "影像模式 (FPS)", "影像模式 (RTS/RGB)", "影像模式 (电影)", "影像模式 (阅读)", "影像模式 (标准)", "影像模式 (sRGB)", "抗噪功能 (开/关)", "准心图样 1", "准心图样 2", "准心图样 3", "准心图样 4", "左上", "左", "左下", "右上", "右", "右下", "上", "下", "影像模式 (MOBA)", "影像模式 (RPG)", "影像模式 (Racing)", "MOBA 模式", "RPG 模式", "竞速模式", "ECO 模式", "用户模式", "准心", "影像模式 (用户模式)", "影像模式 (ECO)", "影像模式 (游戏模式)", "用户模式", "Eagle Eye", "Night Vision" };

    }
}
