/*
 * Runs one level of a block-placement puzzle: Start loads the current level, building target cells
 * under targerPos and draggable pieces under pos. Checking works by reading pixels from the
 * rendered screen. After a load, OnPostRender samples colours around each target cell. Whenever
 * isGrab is set, it samples the placed pieces the same way and compares the two sets of colours.
 * On a full match it updates and saves progress, then Pass plays the win sequence and reloads the
 * scene. Hint snaps pieces onto their cells from the per-level table in hint and sets isGrab so
 * the next rendered frame is checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using EvriDor.Managers;
using Object = UnityEngine.Object;
using EvriDor.Tools;
using LitJson;
using welvabex;
 
using Newtonsoft.Json;
public class BrickGameCol : MonoBehaviour {
    /// <summary>
    /// Counts hint uses during this level; when the level is solved and it is above zero, it is
    /// sent to analytics keyed by level.
    /// </summary>
    int usedHintCount = 0;
    public GameObject PassTX;
    //部分obj 
    public GameObject rawImgPass;//RawImage
    public GameObject AllGuanPanel;
    public GameObject PausePanel;
    public GameObject HintGetPanel;
    /// <summary>
    /// Static, so the colour tables and cell arrays are shared by every instance and outlive a
    /// scene load; SortTargetGeZi and LoadLevel rebuild them on each load. Row i holds the left and
    /// right samples for targets[i].
    /// </summary>
    static Color[,] targerColor;
    static Color[] targerColorTop;
    /// <summary>
    /// After LoadLevel this holds every object tagged "cube". OnPostRender reorders it in place
    /// each time it checks the board.
    /// </summary>
    static GameObject[] childGeZi;
    /// <summary>
    /// Piece-side samples laid out like targerColor, reallocated on every check to the number of
    /// distinct piece cells found.
    /// </summary>
    static Color[,] childColor ;
    static Color[] childColorTop;
    static GameObject[] targetGeZi;
    /// <summary>
    /// Public static, so it can be set from outside this class; Hint also sets it. OnPostRender
    /// runs one board check while it is true and then clears it.
    /// </summary>
    public static bool isGrab = false;
    private GameObject imgPass;
    private GameObject imgPassMask;
    private UnityEngine.UI.Text txtLv;
   private UnityEngine.UI.Text txtHintCount;
   private UnityEngine.UI.Text txtDiamondCount;
    /// <summary>
    /// Level being played, read from saved data in Start. LoadLevel's colour choice and all hint
    /// and progress logic use this field, not LoadLevel's argument.
    /// </summary>
    private int currentLv = 1;
    //image结束位置
    private Transform targerPos;
    //delele结束位置
    private Transform pos;
    //截图获取颜色
    private static Texture2D myTex;
    /// <summary>
    /// Shared reference to the saved game data; OnPostRender changes lv, maxPassLv and allLvPass on
    /// it before saving.
    /// </summary>
    public static Data data;
    //确定一个关卡中collider个数
    List<GameObject> targets = new List<GameObject>();
    //填充提示
    Dictionary<int, string[,]> hint = new Dictionary<int, string[,]>
    {
        {1,new string[,]{{"group1(Clone)_1","Image (149)"},{"group1(Clone)_2","Image (348)"}}},
        {2,new string[,]{{"group1(Clone)_1","Image (149)"},{"group1(Clone)_2","Image (19)"}}},
        {3,new string[,]{{"group1(Clone)_1","Image (149)"},{"group1(Clone)_2","Image (349)"}}},
        {4,new string[,]{{"group2.1(Clone)_1","Image (149)"},{"group2.1(Clone)_2","Image (478)"}}},
        {5,new string[,]{{"group1(Clone)_1","Image (149)"},{"group3.1(Clone)_2","Image (19)"}}},
        {6,new string[,]{{"group3.7(Clone)_1","Image (479)"},{"group3.10(Clone)_2","Image (478)"}}},
        {7,new string[,]{{"group2.3(Clone)_1","Image (349)"},{"group3.2(Clone)_2","Image (149)"}}},
        {8,new string[,]{{"group4.29(Clone)_1","Image (148)"},{"group4.18(Clone)_2","Image (149)"},{"group2.5(Clone)_3","Image (479)"}}},
        {9,new string[,]{{"group4.2(Clone)_1","Image (466)"},{"group4.1(Clone)_2","Image (465)"}}},
        {10,new string[,]{{"group3.5(Clone)_1","Image (465)"},{"group2.5(Clone)_2","Image (349)"}}},
        {11,new string[,]{{"group3.6(Clone)_1","Image (149)"},{"group2.1(Clone)_2","Image (465)"}}},
        {12,new string[,]{{"group3.7(Clone)_1","Image (149)"},{"group3.1(Clone)_2","Image (136)"},{"group1(Clone)_3","Image (19)"}}},
        {13,new string[,]{{"group3.7(Clone)_1","Image (136)"},{"group1(Clone)_2","Image (465)"},{"group1(Clone)_3","Image (466)"},{"group3.1(Clone)_4","Image (19)"}}},
        {14,new string[,]{{"group3.8(Clone)_1","Image (335)"},{"group3.11(Clone)_2","Image (464)"},{"group3.10(Clone)_3","Image (478)"},{"group5.1(Clone)_4","Image (349)"}}},
        {15,new string[,]{{"group3.4(Clone)_1","Image (348)"},{"group3.8(Clone)_2","Image (135)"},{"group3.3(Clone)_3","Image (466)"}}},
        {16,new string[,]{{"group4.7(Clone)_1","Image (465)"},{"group4.19(Clone)_2","Image (466)"},{"group4.4(Clone)_3","Image (491)"},{"group4.19(Clone)_4","Image (362)"}}},
        {17,new string[,]{{"group4.21(Clone)_1","Image (149)"},{"group4.26(Clone)_2","Image (466)"},{"group1(Clone)_3","Image (349)"}}},
        {18,new string[,]{{"group4.6(Clone)_1","Image (348)"},{"group2.7(Clone)_2","Image (349)"},{"group4.10(Clone)_3","Image (6)"}}},
        {19,new string[,]{{"group4.9(Clone)_1","Image (479)"},{"group4.8(Clone)_2","Image (32)"},{"group4.7(Clone)_3","Image (136)"}}},
        {20,new string[,]{{"group4.11(Clone)_1","Image (32)"},{"group4.8(Clone)_2","Image (19)"},{"group4.10(Clone)_3","Image (6)"}}},
        {21,new string[,]{{"group4.11(Clone)_1","Image (32)"},{"group3.9(Clone)_2","Image (348)"},{"group4.10(Clone)_3","Image (6)"}}},
        {22,new string[,]{{"group4.12(Clone)_1","Image (478)"},{"group3.9(Clone)_2","Image (466)"},{"group3.5(Clone)_3","Image (335)"}}},
        {23,new string[,]{{"group4.13(Clone)_1","Image (162)"},{"group4.13(Clone)_2","Image (149)"},{"group4.7(Clone)_3","Image (136)"}}},
        {24,new string[,]{{"group2.7(Clone)_1","Image (162)"},{"group4.13(Clone)_2","Image (349)"},{"group3.8(Clone)_3","Image (336)"}}},
        {25,new string[,]{{"group2.5(Clone)_1","Image (162)"},{"group3.9(Clone)_2","Image (31)"},{"group3.4(Clone)_3","Image (479)"},{"group2.2(Clone)_4","Image (336)"},{"group2.3(Clone)_5","Image (335)"}}},
        {26,new string[,]{{"group2.7(Clone)_1","Image (361)"},{"group5.1(Clone)_2","Image (466)"},{"group4.12(Clone)_3","Image (465)"}}},
        {27,new string[,]{{"group4.14(Clone)_1","Image (162)"},{"group2.7(Clone)_2","Image (149)"},{"group3.8(Clone)_3","Image (136)"}}},
        {28,new string[,]{{"group3.8(Clone)_1","Image (162)"},{"group4.9(Clone)_2","Image (478)"}}},
        {29,new string[,]{{"group3.9(Clone)_1","Image (32)"},{"group4.3(Clone)_2","Image (349)"},{"group4.12(Clone)_3","Image (348)"}}},
        {30,new string[,]{{"group3.2(Clone)_1","Image (163)"},{"group2.2(Clone)_2","Image (492)"},{"group2.3(Clone)_3","Image (162)"},{"group3.6(Clone)_4","Image (374)"},{"group2.7(Clone)_5","Image (150)"},{"group2.7(Clone)_6","Image (32)"},{"group2.7(Clone)_7","Image (161)"}}},
        {31,new string[,]{{"group2.7(Clone)_1","Image (362)"},{"group2.2(Clone)_2","Image (479)"},{"group2.3(Clone)_3","Image (466)"},{"group2.7(Clone)_4","Image (466)"},{"group2.3(Clone)_5","Image (149)"},{"group2.7(Clone)_6","Image (491)"},{"group2.2(Clone)_7","Image (149)"},{"group2.7(Clone)_8","Image (348)"}}},
        {32,new string[,]{{"group2.7(Clone)_1","Image (349)"},{"group2.5(Clone)_2","Image (32)"},{"group2.2(Clone)_3","Image (336)"},{"group2.7(Clone)_4","Image (31)"},{"group2.3(Clone)_5","Image (335)"}}},
        {33,new string[,]{{"group2.3(Clone)_1","Image (466)"},{"group2.2(Clone)_2","Image (336)"},{"group4.8(Clone)_3","Image (149)"},{"group3.5(Clone)_4","Image (335)"}}},
        {34,new string[,]{{"group2.8(Clone)_1","Image (465)"},{"group2.2(Clone)_2","Image (466)"},{"group2.5(Clone)_3","Image (349)"}}},
        {35,new string[,]{{"group4.5(Clone)_1","Image (6)"},{"group4.15(Clone)_2","Image (347)"},{"group3.9(Clone)_3","Image (20)"},{"group4.16(Clone)_4","Image (32)"}}},
        {36,new string[,]{{"group2.2(Clone)_1","Image (20)"},{"group2.1(Clone)_2","Image (350)"},{"group3.13(Clone)_3","Image (35)"},{"group4.18(Clone)_4","Image (47)"},{"group2.5(Clone)_5","Image (137)"},{"group2.5(Clone)_6","Image (19)"},{"group4.18(Clone)_7","Image (477)"},{"group3.3(Clone)_8","Image (159)"},{"group4.17(Clone)_9","Image (43)"},{"group4.23(Clone)_10","Image (58)"}}},
        {37,new string[,]{{"group3.8(Clone)_1","Image (336)"},{"group3.8(Clone)_2","Image (347)"},{"group2.7(Clone)_3","Image (476)"},{"group3.9(Clone)_4","Image (333)"},{"group3.10(Clone)_5","Image (334)"},{"group4.17(Clone)_6","Image (19)"},{"group4.9(Clone)_7","Image (350)"}}},
        {38,new string[,]{{"group4.18(Clone)_1","Image (46)"},{"group4.9(Clone)_2","Image (359)"},{"group4.17(Clone)_3","Image (6)"},{"group4.9(Clone)_4","Image (480)"},{"group4.18(Clone)_5","Image (334)"},{"group4.17(Clone)_6","Image (373)"}}},
        {39,new string[,]{{"group4.11(Clone)_1","Image (176)"},{"group4.4(Clone)_2","Image (372)"},{"group4.21(Clone)_3","Image (57)"},{"group2.7(Clone)_4","Image (363)"},{"group4.20(Clone)_5","Image (335)"},{"group4.7(Clone)_6","Image (17)"},{"group4.19(Clone)_7","Image (20)"},{"group2.1(Clone)_8","Image (147)"},{"group3.7(Clone)_9","Image (361)"}}},
        {40,new string[,]{{"group4.21(Clone)_1","Image (373)"},{"group3.9(Clone)_2","Image (32)"},{"group2.7(Clone)_3","Image (160)"},{"group4.16(Clone)_4","Image (376)"},{"group2.7(Clone)_5","Image (164)"},{"group3.1(Clone)_6","Image (6)"},{"group4.7(Clone)_7","Image (464)"},{"group4.22(Clone)_8","Image (467)"},{"group3.7(Clone)_9","Image (19)"},{"group3.7(Clone)_10","Image (58)"}}},
        {41,new string[,]{{"group5.2(Clone)_1","Image (174)"},{"group4.9(Clone)_2","Image (30)"},{"group5.1(Clone)_3","Image (34)"},{"group4.18(Clone)_4","Image (176)"},{"group5.1(Clone)_5","Image (45)"},{"group5.3(Clone)_6","Image (135)"},{"group5.2(Clone)_7","Image (148)"},{"group4.17(Clone)_8","Image (137)"},{"group5.3(Clone)_9","Image (150)"}}},
        {42,new string[,]{{"group3.12(Clone)_1","Image (45)"},{"group3.8(Clone)_2","Image (174)"},{"group5.1(Clone)_3","Image (43)"},{"group4.27(Clone)_4","Image (17)"},{"group4.23(Clone)_5","Image (506)"},{"group3.9(Clone)_6","Image (164)"},{"group2.7(Clone)_7","Image (151)"},{"group4.18(Clone)_8","Image (467)"},{"group4.22(Clone)_9","Image (348)"}}},
        {43,new string[,]{{"group3.5(Clone)_1","Image (478)"},{"group2.7(Clone)_2","Image (175)"},{"group2.2(Clone)_3","Image (148)"},{"group2.7(Clone)_4","Image (30)"},{"group2.3(Clone)_5","Image (150)"},{"group2.4(Clone)_6","Image (479)"},{"group2.7(Clone)_7","Image (162)"},{"group3.13(Clone)_8","Image (151)"}}},
        {44,new string[,]{{"group2.1(Clone)_1","Image (334)"},{"group4.19(Clone)_2","Image (465)"},{"group3.8(Clone)_3","Image (138)"},{"group4.20(Clone)_4","Image (20)"},{"group2.8(Clone)_5","Image (148)"},{"group2.1(Clone)_6","Image (361)"},{"group2.5(Clone)_7","Image (34)"},{"group2.10(Clone)_8","Image (162)"}}},
        {45,new string[,]{{"group3.10(Clone)_1","Image (336)"},{"group3.1(Clone)_2","Image (467)"},{"group2.6(Clone)_3","Image (136)"},{"group2.6(Clone)_4","Image (465)"},{"group2.6(Clone)_5","Image (18)"},{"group3.7(Clone)_6","Image (147)"},{"group2.10(Clone)_7","Image (477)"},{"group2.1(Clone)_8","Image (31)"}}},
        {46,new string[,]{{"group3.1(Clone)_1","Image (335)"},{"group4.1(Clone)_2","Image (464)"},{"group2.6(Clone)_3","Image (477)"},{"group4.1(Clone)_4","Image (346)"},{"group3.10(Clone)_5","Image (151)"},{"group2.6(Clone)_6","Image (466)"},{"group4.21(Clone)_7","Image (33)"},{"group4.16(Clone)_8","Image (492)"}}},
        {47,new string[,]{{"group4.26(Clone)_1","Image (336)"},{"group2.8(Clone)_2","Image (137)"},{"group2.8(Clone)_3","Image (150)"},{"group2.8(Clone)_4","Image (163)"},{"group2.5(Clone)_5","Image (47)"},{"group2.8(Clone)_6","Image (135)"},{"group3.8(Clone)_7","Image (148)"},{"group2.1(Clone)_8","Image (478)"},{"group4.21(Clone)_9","Image (360)"}}},
        {48,new string[,]{{"group4.9(Clone)_1","Image (477)"},{"group2.4(Clone)_2","Image (58)"},{"group3.9(Clone)_3","Image (361)"},{"group2.6(Clone)_4","Image (505)"},{"group3.3(Clone)_5","Image (176)"},{"group2.7(Clone)_6","Image (492)"},{"group4.4(Clone)_7","Image (479)"},{"group3.9(Clone)_8","Image (493)"},{"group3.7(Clone)_9","Image (348)"}}},
        {49,new string[,]{{"group2.6(Clone)_1","Image (362)"},{"group2.7(Clone)_2","Image (162)"},{"group2.7(Clone)_3","Image (349)"},{"group2.5(Clone)_4","Image (136)"},{"group2.5(Clone)_5","Image (375)"},{"group2.6(Clone)_6","Image (44)"},{"group2.6(Clone)_7","Image (373)"},{"group2.2(Clone)_8","Image (161)"},{"group2.3(Clone)_9","Image (18)"},{"group2.5(Clone)_10","Image (57)"}}},
        {50,new string[,]{{"group4.9(Clone)_1","Image (148)"},{"group4.28(Clone)_2","Image (176)"},{"group3.9(Clone)_3","Image (33)"},{"group3.4(Clone)_4","Image (20)"},{"group3.9(Clone)_5","Image (32)"},{"group2.1(Clone)_6","Image (465)"}}},
        {51,new string[,]{{"group4.29(Clone)_1","Image (466)"},{"group2.8(Clone)_2","Image (20)"},{"group2.6(Clone)_3","Image (135)"},{"group4.30(Clone)_4","Image (477)"},{"group2.5(Clone)_5","Image (30)"}}},
        {52,new string[,]{{"group3.7(Clone)_1","Image (334)"},{"group2.10(Clone)_2","Image (464)"},{"group2.8(Clone)_3","Image (335)"},{"group3.1(Clone)_4","Image (20)"},{"group3.7(Clone)_5","Image (149)"},{"group2.8(Clone)_6","Image (478)"},{"group1(Clone)_7","Image (161)"},{"group3.14(Clone)_8","Image (350)"},{"group2.1(Clone)_9","Image (479)"}}},
        {53,new string[,]{{"group3.8(Clone)_1","Image (346)"},{"group3.1(Clone)_2","Image (19)"},{"group2.6(Clone)_3","Image (348)"},{"group2.1(Clone)_4","Image (347)"},{"group4.21(Clone)_5","Image (360)"},{"group2.5(Clone)_6","Image (359)"},{"group3.8(Clone)_7","Image (350)"},{"group2.3(Clone)_8","Image (351)"},{"group3.7(Clone)_9","Image (163)"},{"group2.3(Clone)_10","Image (152)"},{"group2.9(Clone)_11","Image (152)"}}},
        {54,new string[,]{{"group3.1(Clone)_1","Image (151)"},{"group2.1(Clone)_2","Image (466)"},{"group2.6(Clone)_3","Image (349)"},{"group2.8(Clone)_4","Image (148)"},{"group3.11(Clone)_5","Image (149)"},{"group4.5(Clone)_6","Image (362)"},{"group2.6(Clone)_7","Image (31)"},{"group2.1(Clone)_8","Image (44)"},{"group3.7(Clone)_9","Image (160)"}}},
        {55,new string[,]{{"group3.12(Clone)_1","Image (375)"},{"group4.11(Clone)_2","Image (177)"},{"group4.26(Clone)_3","Image (34)"},{"group4.26(Clone)_4","Image (32)"},{"group4.22(Clone)_5","Image (135)"},{"group4.15(Clone)_6","Image (346)"},{"group4.31(Clone)_7","Image (490)"},{"group3.7(Clone)_8","Image (504)"}}},
        {56,new string[,]{{"group2.5(Clone)_1","Image (33)"},{"group4.6(Clone)_2","Image (31)"},{"group4.5(Clone)_3","Image (136)"},{"group2.7(Clone)_4","Image (150)"},{"group3.5(Clone)_5","Image (348)"},{"group3.2(Clone)_6","Image (479)"},{"group3.7(Clone)_7","Image (149)"}}},
        {57,new string[,]{{"group2.5(Clone)_1","Image (348)"},{"group4.1(Clone)_2","Image (477)"},{"group4.19(Clone)_3","Image (480)"},{"group2.1(Clone)_4","Image (349)"},{"group3.7(Clone)_5","Image (45)"},{"group2.6(Clone)_6","Image (19)"},{"group3.10(Clone)_7","Image (478)"}}},
        {58,new string[,]{{"group3.7(Clone)_1","Image (19)"},{"group4.32(Clone)_2","Image (18)"},{"group3.14(Clone)_3","Image (477)"},{"group3.11(Clone)_4","Image (467)"},{"group3.14(Clone)_5","Image (150)"},{"group2.1(Clone)_6","Image (33)"},{"group3.1(Clone)_7","Image (32)"}}},
        {59,new string[,]{{"group3.5(Clone)_1","Image (505)"},{"group4.3(Clone)_2","Image (71)"},{"group4.3(Clone)_3","Image (493)"},{"group4.11(Clone)_4","Image (492)"},{"group3.13(Clone)_5","Image (503)"},{"group4.4(Clone)_6","Image (70)"},{"group3.9(Clone)_7","Image (359)"},{"group4.24(Clone)_8","Image (490)"},{"group4.23(Clone)_9","Image (360)"},{"group4.7(Clone)_10","Image (162)"},{"group2.5(Clone)_11","Image (32)"},{"group3.2(Clone)_12","Image (350)"},{"group3.12(Clone)_13","Image (346)"}}},
        {60,new string[,]{{"group3.7(Clone)_1","Image (336)"},{"group2.1(Clone)_2","Image (337)"},{"group4.2(Clone)_3","Image (467)"},{"group4.5(Clone)_4","Image (5)"},{"group4.21(Clone)_5","Image (465)"},{"group4.1(Clone)_6","Image (464)"},{"group4.21(Clone)_7","Image (477)"},{"group4.19(Clone)_8","Image (349)"},{"group3.8(Clone)_9","Image (480)"}}},
        {61,new string[,]{{"group4.3(Clone)_1","Image (176)"},{"group4.12(Clone)_2","Image (504)"},{"group4.24(Clone)_3","Image (162)"},{"group3.9(Clone)_4","Image (163)"},{"group4.33(Clone)_5","Image (20)"},{"group4.7(Clone)_6","Image (19)"}}},
        {62,new string[,]{{"group2.5(Clone)_1","Image (466)"},{"group3.11(Clone)_2","Image (348)"},{"group4.2(Clone)_3","Image (362)"},{"group4.25(Clone)_4","Image (374)"},{"group2.1(Clone)_5","Image (58)"},{"group4.9(Clone)_6","Image (59)"},{"group4.9(Clone)_7","Image (33)"}}},
        {63,new string[,]{{"group4.3(Clone)_1","Image (46)"},{"group3.10(Clone)_2","Image (177)"},{"group4.18(Clone)_3","Image (389)"},{"group4.13(Clone)_4","Image (386)"},{"group4.9(Clone)_5","Image (43)"},{"group4.21(Clone)_6","Image (70)"},{"group4.15(Clone)_7","Image (387)"},{"group4.11(Clone)_8","Image (479)"},{"group2.7(Clone)_9","Image (137)"},{"group4.18(Clone)_10","Image (136)"},{"group4.1(Clone)_11","Image (347)"},{"group4.15(Clone)_12","Image (491)"}}},
        {64,new string[,]{{"group3.15(Clone)_1","Image (149)"},{"group4.34(Clone)_2","Image (32)"},{"group2.11(Clone)_3","Image (362)"},{"group2.7(Clone)_4","Image (361)"},{"group2.5(Clone)_5","Image (362)"},{"group1(Clone)_6","Image (479)"}}},
        {65,new string[,]{{"group2.6(Clone)_1","Image (148)"},{"group2.2(Clone)_2","Image (149)"},{"group2.4(Clone)_3","Image (361)"},{"group2.3(Clone)_4","Image (348)"}}},
        {66,new string[,]{{"group2.11(Clone)_1","Image (32)"},{"group3.14(Clone)_2","Image (32)"},{"group3.11(Clone)_3","Image (32)"},{"group2.12(Clone)_4","Image (162)"},{"group2.7(Clone)_5","Image (362)"},{"group2.11(Clone)_6","Image (479)"},{"group1(Clone)_7","Image (149)"}}},
        {67,new string[,]{{"group4.35(Clone)_1","Image (163)"},{"group4.37(Clone)_2","Image (162)"},{"group4.36(Clone)_3","Image (45)"},{"group4.38(Clone)_4","Image (46)"},{"group4.22(Clone)_5","Image (362)"},{"group3.12(Clone)_6","Image (45)"},{"group3.16(Clone)_7","Image (479)"}}},
        {68,new string[,]{{"group3.1(Clone)_1","Image (175)"},{"group3.2(Clone)_2","Image (505)"},{"group3.4(Clone)_3","Image (363)"},{"group3.7(Clone)_4","Image (492)"},{"group4.22(Clone)_5","Image (161)"},{"group3.1(Clone)_6","Image (150)"},{"group4.20(Clone)_7","Image (148)"}}},
        {69,new string[,]{{"group4.4(Clone)_1","Image (388)"},{"group2.1(Clone)_2","Image (188)"},{"group4.3(Clone)_3","Image (505)"},{"group3.13(Clone)_4","Image (164)"},{"group4.39(Clone)_5","Image (505)"},{"group3.19(Clone)_6","Image (44)"},{"group5.4(Clone)_7","Image (374)"},{"group3.20(Clone)_8","Image (32)"},{"group4.39(Clone)_9","Image (33)"},{"group3.5(Clone)_10","Image (176)"}}},
        {70,new string[,]{{"group4.3(Clone)_1","Image (490)"},{"group4.27(Clone)_2","Image (348)"},{"group3.7(Clone)_3","Image (347)"},{"group3.7(Clone)_4","Image (492)"},{"group4.27(Clone)_5","Image (479)"},{"group3.7(Clone)_6","Image (374)"},{"group2.7(Clone)_7","Image (491)"},{"group3.7(Clone)_8","Image (478)"}}},
        {71,new string[,]{{"group4.39(Clone)_1","Image (31)"},{"group3.16(Clone)_2","Image (464)"},{"group4.3(Clone)_3","Image (59)"},{"group4.15(Clone)_4","Image (375)"},{"group4.39(Clone)_5","Image (32)"},{"group4.39(Clone)_6","Image (150)"},{"group4.27(Clone)_7","Image (57)"},{"group4.33(Clone)_8","Image (58)"},{"group4.4(Clone)_9","Image (400)"},{"group4.34(Clone)_10","Image (374)"},{"group4.38(Clone)_11","Image (480)"}}},
        {72,new string[,]{{"group4.33(Clone)_1","Image (150)"},{"group4.27(Clone)_2","Image (148)"},{"group4.33(Clone)_3","Image (491)"},{"group4.15(Clone)_4","Image (44)"},{"group4.8(Clone)_5","Image (163)"},{"group4.31(Clone)_6","Image (46)"},{"group3.16(Clone)_7","Image (149)"},{"group3.17(Clone)_8","Image (19)"}}},
        {73,new string[,]{{"group1(Clone)_1","Image (136)"},{"group2.11(Clone)_2","Image (20)"},{"group2.12(Clone)_3","Image (18)"},{"group3.16(Clone)_4","Image (149)"},{"group2.4(Clone)_5","Image (386)"},{"group5.1(Clone)_6","Image (490)"},{"group3.11(Clone)_7","Image (18)"},{"group4.4(Clone)_8","Image (187)"},{"group4.3(Clone)_9","Image (389)"},{"group2.3(Clone)_10","Image (59)"},{"group2.3(Clone)_11","Image (493)"},{"group3.9(Clone)_12","Image (363)"},{"group3.14(Clone)_13","Image (20)"}}},
        {74,new string[,]{{"group5.1(Clone)_1","Image (502)"},{"group3.3(Clone)_2","Image (30)"},{"group3.9(Clone)_3","Image (187)"},{"group4.31(Clone)_4","Image (44)"},{"group3.12(Clone)_5","Image (161)"},{"group4.24(Clone)_6","Image (348)"},{"group3.9(Clone)_7","Image (190)"},{"group3.9(Clone)_8","Image (177)"},{"group2.7(Clone)_9","Image (521)"},{"group4.9(Clone)_10","Image (508)"},{"group4.10(Clone)_11","Image (35)"},{"group4.14(Clone)_12","Image (164)"},{"group3.7(Clone)_13","Image (375)"},{"group4.10(Clone)_14","Image (350)"},{"group3.7(Clone)_15","Image (479)"}}},
        {75,new string[,]{{"group4.15(Clone)_1","Image (56)"},{"group4.7(Clone)_2","Image (373)"},{"group2.3(Clone)_3","Image (32)"},{"group4.3(Clone)_4","Image (374)"},{"group1(Clone)_5","Image (503)"},{"group4.15(Clone)_6","Image (19)"},{"group1(Clone)_7","Image (70)"},{"group4.33(Clone)_8","Image (505)"},{"group2.3(Clone)_9","Image (492)"},{"group4.7(Clone)_10","Image (504)"}}},
        {76,new string[,]{{"group2.3(Clone)_1","Image (516)"},{"group2.2(Clone)_2","Image (188)"},{"group3.2(Clone)_3","Image (175)"},{"group2.3(Clone)_4","Image (57)"},{"group3.6(Clone)_5","Image (386)"},{"group4.11(Clone)_6","Image (362)"},{"group2.3(Clone)_7","Image (491)"},{"group3.6(Clone)_8","Image (32)"},{"group3.2(Clone)_9","Image (44)"},{"group4.13(Clone)_10","Image (502)"},{"group2.3(Clone)_11","Image (31)"},{"group2.3(Clone)_12","Image (360)"},{"group2.2(Clone)_13","Image (477)"},{"group2.3(Clone)_14","Image (136)"}}},
        {77,new string[,]{{"group3.12(Clone)_1","Image (516)"},{"group3.9(Clone)_2","Image (59)"},{"group3.8(Clone)_3","Image (71)"},{"group3.13(Clone)_4","Image (57)"},{"group2.3(Clone)_5","Image (33)"},{"group3.14(Clone)_6","Image (492)"},{"group4.31(Clone)_7","Image (505)"},{"group4.31(Clone)_8","Image (58)"},{"group3.9(Clone)_9","Image (387)"},{"group3.8(Clone)_10","Image (374)"},{"group4.11(Clone)_11","Image (42)"},{"group4.11(Clone)_12","Image (372)"},{"group4.18(Clone)_13","Image (347)"},{"group4.18(Clone)_14","Image (148)"},{"group3.9(Clone)_15","Image (32)"},{"group4.3(Clone)_16","Image (491)"},{"group4.10(Clone)_17","Image (173)"},{"group3.5(Clone)_18","Image (360)"}}},
        {78,new string[,]{{"group2.1(Clone)_1","Image (493)"},{"group2.1(Clone)_2","Image (176)"},{"group2.1(Clone)_3","Image (505)"},{"group2.8(Clone)_4","Image (177)"},{"group2.4(Clone)_5","Image (189)"},{"group4.25(Clone)_6","Image (57)"},{"group2.3(Clone)_7","Image (175)"},{"group4.16(Clone)_8","Image (188)"},{"group4.5(Clone)_9","Image (162)"},{"group2.6(Clone)_10","Image (502)"},{"group4.18(Clone)_11","Image (173)"},{"group3.10(Clone)_12","Image (70)"},{"group4.18(Clone)_13","Image (518)"},{"group3.10(Clone)_14","Image (69)"},{"group2.6(Clone)_15","Image (384)"},{"group2.1(Clone)_16","Image (398)"},{"group2.4(Clone)_17","Image (529)"},{"group2.6(Clone)_18","Image (514)"},{"group2.4(Clone)_19","Image (528)"},{"group2.1(Clone)_20","Image (397)"},{"group2.1(Clone)_21","Image (464)"},{"group3.13(Clone)_22","Image (465)"},{"group5.1(Clone)_23","Image (32)"}}},
        {79,new string[,]{{"group4.21(Clone)_1","Image (399)"},{"group4.16(Clone)_2","Image (402)"},{"group4.38(Clone)_3","Image (503)"},{"group4.36(Clone)_4","Image (502)"},{"group4.36(Clone)_5","Image (506)"},{"group4.38(Clone)_6","Image (507)"},{"group2.6(Clone)_7","Image (492)"},{"group2.3(Clone)_8","Image (491)"},{"group2.6(Clone)_9","Image (32)"},{"group2.3(Clone)_10","Image (32)"},{"group2.3(Clone)_11","Image (137)"},{"group2.6(Clone)_12","Image (135)"}}},
        {80,new string[,]{{"group3.1(Clone)_1","Image (136)"},{"group4.25(Clone)_2","Image (349)"},{"group4.20(Clone)_3","Image (350)"},{"group4.17(Clone)_4","Image (348)"},{"group4.5(Clone)_5","Image (347)"},{"group4.2(Clone)_6","Image (32)"},{"group4.2(Clone)_7","Image (162)"},{"group4.29(Clone)_8","Image (45)"},{"group4.30(Clone)_9","Image (175)"},{"group4.2(Clone)_10","Image (58)"},{"group4.29(Clone)_11","Image (188)"},{"group3.8(Clone)_12","Image (71)"},{"group3.1(Clone)_13","Image (71)"}}}
    };
    /// <summary>
    /// Opens a banner ad and logs an event only if it opened. It then looks up scene UI by name,
    /// starts level analytics and loads the saved level.
    /// </summary>
    private void Start () {

        LyAds.openAd("banner", (isSuccess) =>
        {
            if (isSuccess)
            {
                LyAnalytics.eventNum("block_banner");

            }
        }, null);
        data = DataManager.Instance.GameData;
        // GameObject.Find only returns active objects, so imgPass and imgPassMask must be active
        // when the scene starts. They are found here and only hidden afterwards, at the end of
        // Start; swapping that order would leave these fields null and break Pass.
        imgPass = GameObject.Find("imgPass");
        imgPassMask = GameObject.Find("imgPassMask");
        targerPos = GameObject.Find("targerPos").transform;
        pos = GameObject.Find("pos").transform;
        txtLv = GameObject.Find("txtLv").GetComponent<UnityEngine.UI.Text>();
        currentLv = DataManager.Instance.GameData.lv;
        txtHintCount = GameObject.Find("txtHintCount").GetComponent<UnityEngine.UI.Text>();
        txtDiamondCount = GameObject.Find("txtDiamondCount").GetComponent<UnityEngine.UI.Text>();
        LyAnalytics.startLevel("level_" + currentLv);
        // LoadLevel sets isFirst, so the first frame rendered after Start samples the target
        // colours.
        LoadLevel(currentLv);
        imgPassMask.SetActive(false);
        imgPass.SetActive(false);


        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.BrickMusic.bgMusic.ToString(), true);
    }
    /// <summary>
    /// Builds the board for a level. It loads the level prefab from Resources under targerPos, then
    /// for each of its children loads a piece prefab of the same name and places it on the matching
    /// child of pos. For example, a level prefab with children "group1" and "group3.1" gives pieces
    /// "group1(Clone)_1" and "group3.1(Clone)_2". A missing prefab leaves go null, and Instantiate
    /// then throws.
    /// </summary>
    public void LoadLevel(int lv)
    {
        // Shows the level number inside the label text.
        txtLv.text = "第" + lv + "关";
        // Goods id 1002 is the count shown in txtHintCount and spent by Hint; at zero the label
        // shows "+" instead of a number.
        if (GameRank.getSelfGoods(Tools.mode_id, 1002, 0) > 0)
        {
            txtHintCount.text = GameRank.getSelfGoods(Tools.mode_id, 1002, 0) + "";
        }
        else
        {
            txtHintCount.text = "+";
        }
        txtDiamondCount.text = string.Empty + GameRank.getSelfGoods(Tools.mode_id, 1001, 0);
        string path = "Prefabs/Birck/Panert/level" + lv;
        Object go = Resources.Load(path, typeof(GameObject));
        // The third argument is false, so the prefab's own local transform is kept under the
        // parent; the next line then moves it onto targerPos in world space.
        var game = Instantiate(go, targerPos, false) as GameObject;
        game.transform.position = targerPos.position;
        for (int i = 0; i < game.transform.childCount; i++)
        {
            // Each child name of the level prefab must match a prefab in the Children folder; the
            // child order decides the suffix and the start slot.
            string pathChild = "Prefabs/Birck/Children/" + game.transform.GetChild(i).name;
            Object goChild = Resources.Load(pathChild, typeof(GameObject));
            var gameChild = Instantiate(goChild, pos, false) as GameObject;
            // Instantiate appends "(Clone)", and the index suffix is added after it. The names in
            // the hint table depend on exactly this format, so changing it breaks Hint's
            // GameObject.Find lookups.
            gameChild.name = gameChild.name + "_" + (i + 1);
            // Piece i starts on child i of pos, so pos needs at least as many children as the
            // level prefab has, otherwise GetChild throws.
            gameChild.transform.position = pos.transform.GetChild(i).position;
        }
        // Must run after the level is instantiated, because it searches the scene by tag. It also
        // fills targets and sizes the colour tables that OnPostRender writes.
        SortTargetGeZi(game);
        childGeZi = GameObject.FindGameObjectsWithTag("cube");
        // Chooses one tile sprite for both pieces and target cells by the level number modulo 3.
        // For example, level 7 gives 7 % 3 = 1, which is blue, and level 9 gives 0, which is red.
        // Because both sides get the same sprite, the later colour comparison can match.
        switch (currentLv % 3)
        {
            case 0:
                foreach (var item in childGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/red");
                }
                foreach (var item in targetGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/red");
                }
                break;
            case 1:
                foreach (var item in childGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/blue");
                }
                foreach (var item in targetGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/blue");
                }
                break;
            case 2:
                foreach (var item in childGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/purple");
                }
                foreach (var item in targetGeZi)
                {
                    item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/BrickWorld1/purple");
                }
                break;
            default:
                break;
        }
        // Resets the level root to unit scale after placement.
        game.transform.localScale = new Vector3(1,1,1);
        // Asks OnPostRender to sample the target colours on the next rendered frame, once the
        // sprites above are drawn.
        isFirst = true;
    }
    /// <summary>
    /// Destroys every object tagged "childrens"; if none exist the array is empty and nothing
    /// happens.
    /// </summary>
    public void DestroyLevel()
    {
        GameObject[] childrenGo = GameObject.FindGameObjectsWithTag("childrens");
        if (childrenGo.Length > 0)
        {
            foreach (GameObject item in childrenGo)
            {
                Destroy(item);
            }
        }
    }
    /// <summary>
    /// Set by LoadLevel and cleared after one target-colour sampling pass in OnPostRender.
    /// </summary>
    bool isFirst = false;
    /// <summary>
    /// Unity calls this after a camera finishes rendering, so ReadPixels sees the finished frame.
    /// It does two jobs: a one-off sampling of target colours after a load, and a board check
    /// whenever isGrab is set.
    /// </summary>
    void OnPostRender()
    {
        if (isFirst)
        {
            // Copies the whole screen into a temporary texture so individual pixels can be read.
            myTex = new Texture2D(Screen.width, Screen.height);
            myTex.ReadPixels(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            for (int i = 0; i < targets.Count; i++)
            {
                // a, b and c all start from the same world position; only the pixel offsets below
                // differ.
                Vector3 a = new Vector3(targets[i].transform.position.x, targets[i].transform.position.y, targets[i].transform.position.z);
                Vector3 b = new Vector3(targets[i].transform.position.x, targets[i].transform.position.y, targets[i].transform.position.z);
                Vector3 c = new Vector3(targets[i].transform.position.x, targets[i].transform.position.y, targets[i].transform.position.z);
                a = Camera.main.WorldToScreenPoint(a);
                b = Camera.main.WorldToScreenPoint(b);
                c = Camera.main.WorldToScreenPoint(c);
                // Samples three screen points per target cell: 8 pixels left, 8 pixels right, and
                // 5 right plus 8 up. For example, a cell at screen (400, 300) reads (392, 300),
                // (408, 300) and (405, 308). These samples are what the pieces must reproduce.
                targerColor[i, 0] = myTex.GetPixel((int)a.x - 8, (int)a.y);
                targerColor[i, 1] = myTex.GetPixel((int)b.x + 8, (int)b.y);
                targerColorTop[i] = myTex.GetPixel((int)c.x + 5, (int)c.y + 8);
            }
            Object.Destroy(myTex);
            // Clearing the flag keeps the sampling to a single frame per level load.
            isFirst = false;
        }

        // Board check: reads the screen, puts the piece cells into the same order as the targets,
        // samples them and compares.
        if (isGrab)
        {
            myTex = new Texture2D(Screen.width, Screen.height);
            myTex.ReadPixels(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            {
                GameObject obj;
                // Bubble sort of the piece cells into columns with a 3-unit tolerance. A cell more
                // than 3 to the right of the next one moves after it. Within the same column, the
                // higher y comes first. For example, (0,5) followed by (2,10) counts as one column
                // and is swapped, because 5 < 10.
                for (int i = 0; i < childGeZi.Length - 1; i++)
                {
                    for (int j = 0; j < childGeZi.Length - 1 - i; j++)
                    {
                        if (childGeZi[j].transform.position.x > childGeZi[j + 1].transform.position.x + 3)
                        {
                            obj = childGeZi[j + 1];
                            childGeZi[j + 1] = childGeZi[j];
                            childGeZi[j] = obj;
                        }
                        // This is a separate if rather than an else, so after the swap above it
                        // tests the pair again in its new order.
                        if (childGeZi[j].transform.position.x < childGeZi[j + 1].transform.position.x + 3)
                        {
                            if (childGeZi[j].transform.position.x > childGeZi[j + 1].transform.position.x - 3)
                            {
                                if (childGeZi[j].transform.position.y < childGeZi[j + 1].transform.position.y)
                                {
                                    obj = childGeZi[j + 1];
                                    childGeZi[j + 1] = childGeZi[j];
                                    childGeZi[j] = obj;
                                }
                               
                            }
                        }
                    }
                }
            }

            // Keeps the first cell, then each cell more than 9 units from the cell just before it
            // in sorted order. Near-duplicate cells that lie on top of each other count once.
            // Targets use a threshold of 3 instead.
            List<GameObject> tempclist = new List<GameObject>();
            for (int i = 0; i < childGeZi.Length; i++)
            {
                if (i == 0)
                {
                    tempclist.Add(childGeZi[i]);
                    continue;
                }
                // Only sorted neighbours are compared, so the result depends on the sort putting
                // overlapping cells next to each other.
                if (Vector3.Distance(childGeZi[i - 1].transform.position, childGeZi[i].transform.position) > 9)
                {
                    tempclist.Add(childGeZi[i]);
                }
            }

            Object.Destroy(myTex);
            // Sized to the deduplicated count so index i lines up with targets[i] in the
            // comparison below.
            childColor = new Color[tempclist.Count, 2];
            childColorTop = new Color[tempclist.Count];
            for (int i = 0; i < tempclist.Count; i++)
            {
                Vector3 a = new Vector3(tempclist[i].transform.position.x, tempclist[i].transform.position.y, tempclist[i].transform.position.z);
                Vector3 b = new Vector3(tempclist[i].transform.position.x, tempclist[i].transform.position.y, tempclist[i].transform.position.z);
                Vector3 c = new Vector3(tempclist[i].transform.position.x, tempclist[i].transform.position.y, tempclist[i].transform.position.z);
                a = Camera.main.WorldToScreenPoint(a);
                b = Camera.main.WorldToScreenPoint(b);
                c = Camera.main.WorldToScreenPoint(c);
                // Piece samples use wider offsets than the targets: 18 pixels left and right, and
                // 6 right plus 12 up. For a cell at (400, 300) these are (382, 300), (418, 300)
                // and (406, 312).
                childColor[i, 0] = myTex.GetPixel((int)a.x - 18, (int)a.y);
                childColor[i, 1] = myTex.GetPixel((int)b.x + 18, (int)b.y);
                childColorTop[i] = myTex.GetPixel((int)c.x + 6, (int)c.y + 12);
            }
            bool isComparison = true;
            // A different number of distinct piece cells and targets fails at once. Otherwise the
            // level counts as solved only if all three colours match for every index.
            if (tempclist.Count == targets.Count)
            {
                for (int i = 0; i < tempclist.Count; i++)
                {
                    // The first mismatching cell ends the loop; later cells are not sampled into
                    // the result.
                    if (childColor[i, 0] != targerColor[i, 0] || childColor[i, 1] != targerColor[i, 1] || childColorTop[i] != targerColorTop[i])
                    {
                        isComparison = false;
                        break;
                    }
                }
            }
            else
            {
                isComparison = false;
            }

            if (isComparison)
            {
                // Hint usage is reported only when at least one hint was taken this level.
                if(usedHintCount > 0)
                {
                    Dictionary<string, string> hintdata = new Dictionary<string, string>();
                    hintdata.Add("level_" + currentLv, usedHintCount + "");
                    LyAnalytics.eventNum("count_block_prompt", hintdata);
                }
                LyAnalytics.finishLevel("level_" + currentLv, string.Empty);
                // Before the last level, progress moves to the next level, and maxPassLv is raised
                // to it when it is not lower. Example: clearing level 5 with maxPassLv 5 sets lv 6
                // and maxPassLv 6.
                if (currentLv < data.MaxLv)
                {
                    data.lv = currentLv + 1;
                    // Replaying an earlier level leaves a higher maxPassLv unchanged.
                    if (data.lv >= data.maxPassLv)
                    {
                        data.maxPassLv = data.lv;
                    }
                }
                else
                {
                    // Clearing exactly level MaxLv marks the game as fully passed. lv wraps back
                    // to 1 for both MaxLv and anything above it.
                    if (currentLv == data.MaxLv)
                    {
                        data.allLvPass = true;
                    }
                    data.lv = 1;
                }
                // Progress is saved before the win sequence, so it persists even if the scene
                // reload in Pass never runs.
                DataManager.SaveByJson();
                StartCoroutine(Pass());

            }


        }
        // Cleared whether or not the board matched, so each request causes one check.
        isGrab = false;
    }


    /// <summary>
    /// Win sequence: shows a level-win ad, then reveals the mask, a sound, the pass image and an
    /// effect at fixed delays. After that it reloads the scene, and Start there loads the newly
    /// saved level.
    /// </summary>
    IEnumerator Pass()
    {
        LyAds.openAd("level_win", (isSuccess) =>
        {
            if (isSuccess)
            {
                LyAnalytics.eventNum("block_level_win");

            }
        }, null);
        imgPassMask.SetActive(true);
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 (see PausePanelBtn) these
        // waits do not advance.
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.passMusic.ToString(), false);
        imgPass.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        Instantiate(PassTX);
        rawImgPass.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        imgPassMask.SetActive(false);
        imgPass.SetActive(false);
        // The scene reload rebuilds this component, which empties targets and resets currentLv and
        // usedHintCount.
        SceneManager.LoadScene("BrickWorld1");
    }


    /// <summary>
    /// Finds the target cells by tag, sorts them into columns and removes overlaps into targets,
    /// then sizes the target colour tables to match. OnPostRender indexes targets and targerColor
    /// by the same i, so this must finish before isFirst sampling runs.
    /// </summary>
    private void SortTargetGeZi(GameObject target)
    {
        GameObject[] targetGeZiObj = GameObject.FindGameObjectsWithTag("cube");
        childGeZi = new GameObject[targetGeZiObj.Length];
        targetGeZi = new GameObject[targetGeZiObj.Length];
        // The array allocated on the line above is replaced by the tag search result, so its
        // length is the number of "targetGeZi" objects.
        targetGeZi = GameObject.FindGameObjectsWithTag("targetGeZi");
        GameObject obj;
        // Same column ordering as the piece sort in OnPostRender. X goes ascending unless two
        // cells are within 3 units, and within a column the higher y comes first. Using the same
        // rule on both sides is what lets index i pair a piece cell with its target.
        for (int i = 0; i < targetGeZi.Length - 1; i++)
        {
            for (int j = 0; j < targetGeZi.Length - 1 - i; j++)
            {
                if (targetGeZi[j].transform.position.x > targetGeZi[j + 1].transform.position.x + 3)
                {
                    obj = targetGeZi[j + 1];
                    targetGeZi[j + 1] = targetGeZi[j];
                    targetGeZi[j] = obj;

                }
                else if (targetGeZi[j].transform.position.x < targetGeZi[j + 1].transform.position.x + 3)
                {
                    // Together with the else-if above, this is the case where the two x values
                    // differ by less than 3, so the cells are treated as one column.
                    if (targetGeZi[j].transform.position.x > targetGeZi[j + 1].transform.position.x - 3)
                    {
                        if (targetGeZi[j].transform.position.y < targetGeZi[j + 1].transform.position.y)
                        {
                            obj = targetGeZi[j + 1];
                            targetGeZi[j + 1] = targetGeZi[j];
                            targetGeZi[j] = obj;
                        }
                    }
                }
            }
        }
        // Keeps the first cell and each cell more than 3 units from its sorted predecessor.
        // targets is only appended to here, so it holds the cells of a single load.
        for (int i = 0; i < targetGeZi.Length; i++)
        {
            if (i == 0)
            {
                targets.Add(targetGeZi[i]);
                continue;
            }
            if (Vector3.Distance(targetGeZi[i - 1].transform.position, targetGeZi[i].transform.position) > 3)
            {
                targets.Add(targetGeZi[i]);
            }
        }
        // One row per distinct target: two side samples plus one upper sample.
        targerColor = new Color[targets.Count, 2];
        targerColorTop = new Color[targets.Count];
    }
    /// <summary>
    /// Plays the button sound and opens the level-selection panel.
    /// </summary>
    public  void AllGuanBtn()
    {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);

        AllGuanPanel.SetActive(true);
    }
    /// <summary>
    /// Opens a pause ad and logs an event only if it showed. It then shows the pause panel and
    /// plays the button sound.
    /// </summary>
    public void PausePanelBtn()
    {
        LyAds.openAd("pause", (isSuccess) =>
        {
            if (isSuccess)
            {

                LyAnalytics.eventNum("block_pause");
            }
        }, null);
        PausePanel.SetActive(true);
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        // Stops scaled time, which also freezes WaitForSeconds in Pass until timeScale is raised
        // again.
        Time.timeScale = 0f;
    }

   //提示一块
   public void Hint()
   {
        // hint maps a level number to rows of {piece name, target cell name under "grids"}, and
        // the row order is the order pieces are hinted. The lookup throws KeyNotFoundException for
        // a level with no entry.
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        // Hints cost one unit of goods id 1002; with none left the get-more panel opens instead.
        int count = GameRank.getSelfGoods(Tools.mode_id, 1002, 0);
        if (count > 0)
        {
            // Length counts every element of the two-column array, so halving it gives the row
            // count. Level 8, for example, has 3 rows, so Length is 6 and the loop runs for i = 1
            // to 3.
            for (int i = 1; i <= hint[currentLv].Length / 2; i++)
            {
                // GameObject.Find needs the exact "name(Clone)_index" produced by LoadLevel, and
                // the piece must be active; otherwise childGe is null and this line throws.
                Transform childGe = GameObject.Find(hint[currentLv][i - 1, 0]).transform;
                // Target cells are looked up by name only among the direct children of "grids".
                Transform targerGe = GameObject.Find("grids").transform.Find(hint[currentLv][i - 1, 1]);

                // The first row in the table that is more than 3 units from its cell gets snapped
                // and uses up the hint. Rows already within 3 units are passed over.
                if (i == 1)
                {
                    if (Vector3.Distance(childGe.position, targerGe.position) > 3)
                    {
                        childGe.position = targerGe.position;
                        childGe.SetAsLastSibling();
                        // Exactly one hint is spent per press, and only when a piece actually
                        // moves; the label then refreshes, showing "+" at zero.
                        GameRank.addSelfGoods(Tools.mode_id, 1002, -1, 0);
                        if (GameRank.getSelfGoods(Tools.mode_id, 1002, 0) > 0)
                        {
                            txtHintCount.text = GameRank.getSelfGoods(Tools.mode_id, 1002, 0) + "";
                        }
                        else
                        {
                            txtHintCount.text = "+";
                        }
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    Transform preChildGe = GameObject.Find(hint[currentLv][i - 1 - 1, 0]).transform;
                    // Later rows use the same test. A row already close enough is snapped exactly
                    // onto its cell and brought to the front at no cost, before the loop moves on.
                    if (Vector3.Distance(childGe.position, targerGe.position) > 3)
                    {
                        childGe.position = targerGe.position;
                        childGe.SetAsLastSibling();
                        GameRank.addSelfGoods(Tools.mode_id, 1002, -1, 0);
                        if (GameRank.getSelfGoods(Tools.mode_id, 1002, 0) > 0)
                        {
                            txtHintCount.text = GameRank.getSelfGoods(Tools.mode_id, 1002, 0) + "";
                        }
                        else
                        {
                            txtHintCount.text = "+";
                        }
                        break;
                    }
                    else
                    {
                        // Snapping near-placed pieces exactly keeps their pixel samples on the
                        // cell, so the colour check can succeed.
                        childGe.position = targerGe.position;
                        childGe.SetAsLastSibling();
                    }
                }
            }
            // Makes the next OnPostRender check the board, so a hint that finishes the level
            // completes it.
            isGrab = true;
            // Incremented on every press while hints are in stock, even if every piece was already
            // within 3 units and none moved.
            usedHintCount++;
        }
        else
        {
            // No hints left: the panel for getting more opens, and nothing is moved or checked.
            HintGetPanel.SetActive(true);
        }
   }

    
}
