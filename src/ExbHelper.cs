/*
 * Moves data between drawing files and graph nodes through one lazily created CaxaInfoLib
 * component. It extracts title-block and BOM fields, writes title-block fields back, and stamps
 * signatures into title-block cells. Extraction runs ExtractSingle, then _ReadFileInfo, which
 * opens the file, pulls the header and optional BOM as ^/&-delimited strings and parses them, then
 * _ConvertFileInfo2ExtractInfo, which applies config rows to build a root node with one child per
 * BOM row. Writing runs WriteSingle, then _ConvertWriteInfo2FileTitleInfo, then _WriteFileInfo,
 * which serialises back to the same delimited form and saves. The batch methods loop over the
 * single-file methods, and the first exception ends the batch.
 */
using CaxaInfoLib;
using Briteza.Base.Object;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using Briteza.Base.DataHandler;
using Newtonsoft.Json;

namespace Briteza.Integration.Caxa2016_x64
{
    /// <summary>
    /// The only state it holds is the lazily created component objects and the colour table. One
    /// instance can therefore be reused across many files, but each file operation opens and closes
    /// a file on the same component object.
    /// </summary>
    public class ExbHelper
    {
        /// <summary>
        /// Creates the info object on first access and reuses it for every later call. All reading,
        /// writing and signing methods below go through this single instance: each opens a file on
        /// it and closes it in a finally block, so between those calls the component holds one open
        /// file.
        /// </summary>
        private CaxaInfoLib.IEBInfo m_ebInfo
        {
            get
            {
                if (null == __ebInfo)
                {
                    try
                    {
                        // Any exception thrown inside this try, including the explicit one just
                        // below, is caught and rethrown as a new Exception. Only the original
                        // message text is carried over; the original exception is not attached as
                        // InnerException.
                        __ebInfo = new CaxaInfoLib.EBInfoClass();
                        if (null == __ebInfo)
                            throw new Exception("caxainfo创建不成功！请确认电脑已安装caxainfo组件!");
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("caxainfo实例创建不成功！异常:{0}",e.Message));
                    }
                }
                // __ebInfo is never reset, so a failed creation is tried again on the next access,
                // while a successful one lasts for the helper's lifetime.
                return __ebInfo;
            }
        }
        /// <summary>
        /// Same lazy pattern as m_ebInfo, for the drawing-info interface. It has its own backing
        /// field __dwgInfo and wraps creation errors the same way.
        /// </summary>
        private CaxaInfoLib.IDWGInfo m_dwgInfo
        {
            get
            {
                if (null == __dwgInfo)
                {
                    try
                    {
                        __dwgInfo = new CaxaInfoLib.DWGInfoClass();
                        if (null == __dwgInfo)
                            throw new Exception("caxainfo dwg创建不成功！请确认电脑已安装caxainfo组件!");
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("caxainfo dwg实例创建不成功！异常:{0}",e.Message));
                    }
                }
                return __dwgInfo;
            }
        }

        /// <summary>
        /// On first access, builds a lookup from colour index 1 to 255 to an RGB Color; index 0 has
        /// no entry. SignatureSingle searches it by value to turn a signature's font colour into
        /// the index written after the \C code.
        /// </summary>
        private Dictionary<int, Color> m_dicCADIndexColor
        {
            get {
                if (null == __dicCADIndexColor)
                {
                    // Several indexes hold the same RGB value; for example, 1 and 10 both give
                    // (255, 0, 0). A reverse lookup by colour can therefore match more than one
                    // key.
                    __dicCADIndexColor = new Dictionary<int, Color>();
                    __dicCADIndexColor.Add(1,System.Drawing.Color.FromArgb(255, 0, 0));
                    __dicCADIndexColor.Add(2, System.Drawing.Color.FromArgb(255, 255, 0));
                    __dicCADIndexColor.Add(3, System.Drawing.Color.FromArgb(0, 255, 0));
                    __dicCADIndexColor.Add(4, System.Drawing.Color.FromArgb(0, 255, 255));
                    __dicCADIndexColor.Add(5, System.Drawing.Color.FromArgb(0, 0, 255));
                    __dicCADIndexColor.Add(6, System.Drawing.Color.FromArgb(255, 0, 255));
                    __dicCADIndexColor.Add(7, System.Drawing.Color.FromArgb(0, 0, 0));
                    __dicCADIndexColor.Add(8, System.Drawing.Color.FromArgb(128, 128, 128));
                    __dicCADIndexColor.Add(9, System.Drawing.Color.FromArgb(192, 192, 192));
                    __dicCADIndexColor.Add(10, System.Drawing.Color.FromArgb(255, 0, 0));
                    __dicCADIndexColor.Add(11, System.Drawing.Color.FromArgb(255, 127, 127));
                    __dicCADIndexColor.Add(12, System.Drawing.Color.FromArgb(204, 0, 0));
                    __dicCADIndexColor.Add(13, System.Drawing.Color.FromArgb(204, 102, 102));
                    __dicCADIndexColor.Add(14, System.Drawing.Color.FromArgb(153, 0, 0));
                    __dicCADIndexColor.Add(15, System.Drawing.Color.FromArgb(153, 76, 76));
                    __dicCADIndexColor.Add(16, System.Drawing.Color.FromArgb(127, 0, 0));
                    __dicCADIndexColor.Add(17, System.Drawing.Color.FromArgb(127, 63, 63));
                    __dicCADIndexColor.Add(18, System.Drawing.Color.FromArgb(76, 0, 0));
                    __dicCADIndexColor.Add(19, System.Drawing.Color.FromArgb(76, 38, 38));
                    __dicCADIndexColor.Add(20, System.Drawing.Color.FromArgb(255, 63, 0));
                    __dicCADIndexColor.Add(21, System.Drawing.Color.FromArgb(255, 159, 127));
                    __dicCADIndexColor.Add(22, System.Drawing.Color.FromArgb(204, 51, 0));
                    __dicCADIndexColor.Add(23, System.Drawing.Color.FromArgb(204, 127, 102));
                    __dicCADIndexColor.Add(24, System.Drawing.Color.FromArgb(153, 38, 0));
                    __dicCADIndexColor.Add(25, System.Drawing.Color.FromArgb(153, 95, 76));
                    __dicCADIndexColor.Add(26, System.Drawing.Color.FromArgb(127, 31, 0));
                    __dicCADIndexColor.Add(27, System.Drawing.Color.FromArgb(127, 79, 63));
                    __dicCADIndexColor.Add(28, System.Drawing.Color.FromArgb(76, 19, 0));
                    __dicCADIndexColor.Add(29, System.Drawing.Color.FromArgb(76, 47, 38));
                    __dicCADIndexColor.Add(30, System.Drawing.Color.FromArgb(255, 127, 0));
                    __dicCADIndexColor.Add(31, System.Drawing.Color.FromArgb(255, 191, 127));
                    __dicCADIndexColor.Add(32, System.Drawing.Color.FromArgb(204, 102, 0));
                    __dicCADIndexColor.Add(33, System.Drawing.Color.FromArgb(204, 153, 102));
                    __dicCADIndexColor.Add(34, System.Drawing.Color.FromArgb(153, 76, 0));
                    __dicCADIndexColor.Add(35, System.Drawing.Color.FromArgb(153, 114, 76));
                    __dicCADIndexColor.Add(36, System.Drawing.Color.FromArgb(127, 63, 0));
                    __dicCADIndexColor.Add(37, System.Drawing.Color.FromArgb(127, 95, 63));
                    __dicCADIndexColor.Add(38, System.Drawing.Color.FromArgb(76, 38, 0));
                    __dicCADIndexColor.Add(39, System.Drawing.Color.FromArgb(76, 57, 38));
                    __dicCADIndexColor.Add(40, System.Drawing.Color.FromArgb(255, 191, 0));
                    __dicCADIndexColor.Add(41, System.Drawing.Color.FromArgb(255, 223, 127));
                    __dicCADIndexColor.Add(42, System.Drawing.Color.FromArgb(204, 153, 0));
                    __dicCADIndexColor.Add(43, System.Drawing.Color.FromArgb(204, 178, 102));
                    __dicCADIndexColor.Add(44, System.Drawing.Color.FromArgb(153, 114, 0));
                    __dicCADIndexColor.Add(45, System.Drawing.Color.FromArgb(153, 133, 76));
                    __dicCADIndexColor.Add(46, System.Drawing.Color.FromArgb(127, 95, 0));
                    __dicCADIndexColor.Add(47, System.Drawing.Color.FromArgb(127, 111, 63));
                    __dicCADIndexColor.Add(48, System.Drawing.Color.FromArgb(76, 57, 0));
                    __dicCADIndexColor.Add(49, System.Drawing.Color.FromArgb(76, 66, 38));
                    __dicCADIndexColor.Add(50, System.Drawing.Color.FromArgb(255, 255, 0));
                    __dicCADIndexColor.Add(51, System.Drawing.Color.FromArgb(255, 255, 127));
                    __dicCADIndexColor.Add(52, System.Drawing.Color.FromArgb(204, 204, 0));
                    __dicCADIndexColor.Add(53, System.Drawing.Color.FromArgb(204, 204, 102));
                    __dicCADIndexColor.Add(54, System.Drawing.Color.FromArgb(153, 153, 0));
                    __dicCADIndexColor.Add(55, System.Drawing.Color.FromArgb(153, 153, 76));
                    __dicCADIndexColor.Add(56, System.Drawing.Color.FromArgb(127, 127, 0));
                    __dicCADIndexColor.Add(57, System.Drawing.Color.FromArgb(127, 127, 63));
                    __dicCADIndexColor.Add(58, System.Drawing.Color.FromArgb(76, 76, 0));
                    __dicCADIndexColor.Add(59, System.Drawing.Color.FromArgb(76, 76, 38));
                    __dicCADIndexColor.Add(60, System.Drawing.Color.FromArgb(191, 255, 0));
                    __dicCADIndexColor.Add(61, System.Drawing.Color.FromArgb(223, 255, 127));
                    __dicCADIndexColor.Add(62, System.Drawing.Color.FromArgb(153, 204, 0));
                    __dicCADIndexColor.Add(63, System.Drawing.Color.FromArgb(178, 204, 102));
                    __dicCADIndexColor.Add(64, System.Drawing.Color.FromArgb(114, 153, 0));
                    __dicCADIndexColor.Add(65, System.Drawing.Color.FromArgb(133, 153, 76));
                    __dicCADIndexColor.Add(66, System.Drawing.Color.FromArgb(95, 127, 0));
                    __dicCADIndexColor.Add(67, System.Drawing.Color.FromArgb(111, 127, 63));
                    __dicCADIndexColor.Add(68, System.Drawing.Color.FromArgb(57, 76, 0));
                    __dicCADIndexColor.Add(69, System.Drawing.Color.FromArgb(66, 76, 38));
                    __dicCADIndexColor.Add(70, System.Drawing.Color.FromArgb(127, 255, 0));
                    __dicCADIndexColor.Add(71, System.Drawing.Color.FromArgb(191, 255, 127));
                    __dicCADIndexColor.Add(72, System.Drawing.Color.FromArgb(102, 204, 0));
                    __dicCADIndexColor.Add(73, System.Drawing.Color.FromArgb(153, 204, 102));
                    __dicCADIndexColor.Add(74, System.Drawing.Color.FromArgb(76, 153, 0));
                    __dicCADIndexColor.Add(75, System.Drawing.Color.FromArgb(114, 153, 76));
                    __dicCADIndexColor.Add(76, System.Drawing.Color.FromArgb(63, 127, 0));
                    __dicCADIndexColor.Add(77, System.Drawing.Color.FromArgb(95, 127, 63));
                    __dicCADIndexColor.Add(78, System.Drawing.Color.FromArgb(38, 76, 0));
                    __dicCADIndexColor.Add(79, System.Drawing.Color.FromArgb(57, 76, 38));
                    __dicCADIndexColor.Add(80, System.Drawing.Color.FromArgb(63, 255, 0));
                    __dicCADIndexColor.Add(81, System.Drawing.Color.FromArgb(159, 255, 127));
                    __dicCADIndexColor.Add(82, System.Drawing.Color.FromArgb(51, 204, 0));
                    __dicCADIndexColor.Add(83, System.Drawing.Color.FromArgb(127, 204, 102));
                    __dicCADIndexColor.Add(84, System.Drawing.Color.FromArgb(38, 153, 0));
                    __dicCADIndexColor.Add(85, System.Drawing.Color.FromArgb(95, 153, 76));
                    __dicCADIndexColor.Add(86, System.Drawing.Color.FromArgb(31, 127, 0));
                    __dicCADIndexColor.Add(87, System.Drawing.Color.FromArgb(79, 127, 63));
                    __dicCADIndexColor.Add(88, System.Drawing.Color.FromArgb(19, 76, 0));
                    __dicCADIndexColor.Add(89, System.Drawing.Color.FromArgb(47, 76, 38));
                    __dicCADIndexColor.Add(90, System.Drawing.Color.FromArgb(0, 255, 0));
                    __dicCADIndexColor.Add(91, System.Drawing.Color.FromArgb(127, 255, 127));
                    __dicCADIndexColor.Add(92, System.Drawing.Color.FromArgb(0, 204, 0));
                    __dicCADIndexColor.Add(93, System.Drawing.Color.FromArgb(102, 204, 102));
                    __dicCADIndexColor.Add(94, System.Drawing.Color.FromArgb(0, 153, 0));
                    __dicCADIndexColor.Add(95, System.Drawing.Color.FromArgb(76, 153, 76));
                    __dicCADIndexColor.Add(96, System.Drawing.Color.FromArgb(0, 127, 0));
                    __dicCADIndexColor.Add(97, System.Drawing.Color.FromArgb(63, 127, 63));
                    __dicCADIndexColor.Add(98, System.Drawing.Color.FromArgb(0, 76, 0));
                    __dicCADIndexColor.Add(99, System.Drawing.Color.FromArgb(38, 76, 38));
                    __dicCADIndexColor.Add(100, System.Drawing.Color.FromArgb(0, 255, 63));
                    __dicCADIndexColor.Add(101, System.Drawing.Color.FromArgb(127, 255, 159));
                    __dicCADIndexColor.Add(102, System.Drawing.Color.FromArgb(0, 204, 51));
                    __dicCADIndexColor.Add(103, System.Drawing.Color.FromArgb(102, 204, 127));
                    __dicCADIndexColor.Add(104, System.Drawing.Color.FromArgb(0, 153, 38));
                    __dicCADIndexColor.Add(105, System.Drawing.Color.FromArgb(76, 153, 95));
                    __dicCADIndexColor.Add(106, System.Drawing.Color.FromArgb(0, 127, 31));
                    __dicCADIndexColor.Add(107, System.Drawing.Color.FromArgb(63, 127, 79));
                    __dicCADIndexColor.Add(108, System.Drawing.Color.FromArgb(0, 76, 19));
                    __dicCADIndexColor.Add(109, System.Drawing.Color.FromArgb(38, 76, 47));
                    __dicCADIndexColor.Add(110, System.Drawing.Color.FromArgb(0, 255, 127));
                    __dicCADIndexColor.Add(111, System.Drawing.Color.FromArgb(127, 255, 191));
                    __dicCADIndexColor.Add(112, System.Drawing.Color.FromArgb(0, 204, 102));
                    __dicCADIndexColor.Add(113, System.Drawing.Color.FromArgb(102, 204, 153));
                    __dicCADIndexColor.Add(114, System.Drawing.Color.FromArgb(0, 153, 76));
                    __dicCADIndexColor.Add(115, System.Drawing.Color.FromArgb(76, 153, 114));
                    __dicCADIndexColor.Add(116, System.Drawing.Color.FromArgb(0, 127, 63));
                    __dicCADIndexColor.Add(117, System.Drawing.Color.FromArgb(63, 127, 95));
                    __dicCADIndexColor.Add(118, System.Drawing.Color.FromArgb(0, 76, 38));
                    __dicCADIndexColor.Add(119, System.Drawing.Color.FromArgb(38, 76, 57));
                    __dicCADIndexColor.Add(120, System.Drawing.Color.FromArgb(0, 255, 191));
                    __dicCADIndexColor.Add(121, System.Drawing.Color.FromArgb(127, 255, 223));
                    __dicCADIndexColor.Add(122, System.Drawing.Color.FromArgb(0, 204, 153));
                    __dicCADIndexColor.Add(123, System.Drawing.Color.FromArgb(102, 204, 178));
                    __dicCADIndexColor.Add(124, System.Drawing.Color.FromArgb(0, 153, 114));
                    __dicCADIndexColor.Add(125, System.Drawing.Color.FromArgb(76, 153, 133));
                    __dicCADIndexColor.Add(126, System.Drawing.Color.FromArgb(0, 127, 95));
                    __dicCADIndexColor.Add(127, System.Drawing.Color.FromArgb(63, 127, 111));
                    __dicCADIndexColor.Add(128, System.Drawing.Color.FromArgb(0, 76, 57));
                    __dicCADIndexColor.Add(129, System.Drawing.Color.FromArgb(38, 76, 66));
                    __dicCADIndexColor.Add(130, System.Drawing.Color.FromArgb(0, 255, 255));
                    __dicCADIndexColor.Add(131, System.Drawing.Color.FromArgb(127, 255, 255));
                    __dicCADIndexColor.Add(132, System.Drawing.Color.FromArgb(0, 204, 204));
                    __dicCADIndexColor.Add(133, System.Drawing.Color.FromArgb(102, 204, 204));
                    __dicCADIndexColor.Add(134, System.Drawing.Color.FromArgb(0, 153, 153));
                    __dicCADIndexColor.Add(135, System.Drawing.Color.FromArgb(76, 153, 153));
                    __dicCADIndexColor.Add(136, System.Drawing.Color.FromArgb(0, 127, 127));
                    __dicCADIndexColor.Add(137, System.Drawing.Color.FromArgb(63, 127, 127));
                    __dicCADIndexColor.Add(138, System.Drawing.Color.FromArgb(0, 76, 76));
                    __dicCADIndexColor.Add(139, System.Drawing.Color.FromArgb(38, 76, 76));
                    __dicCADIndexColor.Add(140, System.Drawing.Color.FromArgb(0, 191, 255));
                    __dicCADIndexColor.Add(141, System.Drawing.Color.FromArgb(127, 223, 255));
                    __dicCADIndexColor.Add(142, System.Drawing.Color.FromArgb(0, 153, 204));
                    __dicCADIndexColor.Add(143, System.Drawing.Color.FromArgb(102, 178, 204));
                    __dicCADIndexColor.Add(144, System.Drawing.Color.FromArgb(0, 114, 153));
                    __dicCADIndexColor.Add(145, System.Drawing.Color.FromArgb(76, 133, 153));
                    __dicCADIndexColor.Add(146, System.Drawing.Color.FromArgb(0, 95, 127));
                    __dicCADIndexColor.Add(147, System.Drawing.Color.FromArgb(63, 111, 127));
                    __dicCADIndexColor.Add(148, System.Drawing.Color.FromArgb(0, 57, 76));
                    __dicCADIndexColor.Add(149, System.Drawing.Color.FromArgb(38, 66, 76));
                    __dicCADIndexColor.Add(150, System.Drawing.Color.FromArgb(0, 127, 255));
                    __dicCADIndexColor.Add(151, System.Drawing.Color.FromArgb(127, 191, 255));
                    __dicCADIndexColor.Add(152, System.Drawing.Color.FromArgb(0, 102, 204));
                    __dicCADIndexColor.Add(153, System.Drawing.Color.FromArgb(102, 153, 204));
                    __dicCADIndexColor.Add(154, System.Drawing.Color.FromArgb(0, 76, 153));
                    __dicCADIndexColor.Add(155, System.Drawing.Color.FromArgb(76, 114, 153));
                    __dicCADIndexColor.Add(156, System.Drawing.Color.FromArgb(0, 63, 127));
                    __dicCADIndexColor.Add(157, System.Drawing.Color.FromArgb(63, 95, 127));
                    __dicCADIndexColor.Add(158, System.Drawing.Color.FromArgb(0, 38, 76));
                    __dicCADIndexColor.Add(159, System.Drawing.Color.FromArgb(38, 57, 76));
                    __dicCADIndexColor.Add(160, System.Drawing.Color.FromArgb(0, 63, 255));
                    __dicCADIndexColor.Add(161, System.Drawing.Color.FromArgb(127, 159, 255));
                    __dicCADIndexColor.Add(162, System.Drawing.Color.FromArgb(0, 51, 204));
                    __dicCADIndexColor.Add(163, System.Drawing.Color.FromArgb(102, 127, 204));
                    __dicCADIndexColor.Add(164, System.Drawing.Color.FromArgb(0, 38, 153));
                    __dicCADIndexColor.Add(165, System.Drawing.Color.FromArgb(76, 95, 153));
                    __dicCADIndexColor.Add(166, System.Drawing.Color.FromArgb(0, 31, 127));
                    __dicCADIndexColor.Add(167, System.Drawing.Color.FromArgb(63, 79, 127));
                    __dicCADIndexColor.Add(168, System.Drawing.Color.FromArgb(0, 19, 76));
                    __dicCADIndexColor.Add(169, System.Drawing.Color.FromArgb(38, 47, 76));
                    __dicCADIndexColor.Add(170, System.Drawing.Color.FromArgb(0, 0, 255));
                    __dicCADIndexColor.Add(171, System.Drawing.Color.FromArgb(127, 127, 255));
                    __dicCADIndexColor.Add(172, System.Drawing.Color.FromArgb(0, 0, 204));
                    __dicCADIndexColor.Add(173, System.Drawing.Color.FromArgb(102, 102, 204));
                    __dicCADIndexColor.Add(174, System.Drawing.Color.FromArgb(0, 0, 153));
                    __dicCADIndexColor.Add(175, System.Drawing.Color.FromArgb(76, 76, 153));
                    __dicCADIndexColor.Add(176, System.Drawing.Color.FromArgb(0, 0, 127));
                    __dicCADIndexColor.Add(177, System.Drawing.Color.FromArgb(63, 63, 127));
                    __dicCADIndexColor.Add(178, System.Drawing.Color.FromArgb(0, 0, 76));
                    __dicCADIndexColor.Add(179, System.Drawing.Color.FromArgb(38, 38, 76));
                    __dicCADIndexColor.Add(180, System.Drawing.Color.FromArgb(63, 0, 255));
                    __dicCADIndexColor.Add(181, System.Drawing.Color.FromArgb(159, 127, 255));
                    __dicCADIndexColor.Add(182, System.Drawing.Color.FromArgb(51, 0, 204));
                    __dicCADIndexColor.Add(183, System.Drawing.Color.FromArgb(127, 102, 204));
                    __dicCADIndexColor.Add(184, System.Drawing.Color.FromArgb(38, 0, 153));
                    __dicCADIndexColor.Add(185, System.Drawing.Color.FromArgb(95, 76, 153));
                    __dicCADIndexColor.Add(186, System.Drawing.Color.FromArgb(31, 0, 127));
                    __dicCADIndexColor.Add(187, System.Drawing.Color.FromArgb(79, 63, 127));
                    __dicCADIndexColor.Add(188, System.Drawing.Color.FromArgb(19, 0, 76));
                    __dicCADIndexColor.Add(189, System.Drawing.Color.FromArgb(47, 38, 76));
                    __dicCADIndexColor.Add(190, System.Drawing.Color.FromArgb(127, 0, 255));
                    __dicCADIndexColor.Add(191, System.Drawing.Color.FromArgb(191, 127, 255));
                    __dicCADIndexColor.Add(192, System.Drawing.Color.FromArgb(102, 0, 204));
                    __dicCADIndexColor.Add(193, System.Drawing.Color.FromArgb(153, 102, 204));
                    __dicCADIndexColor.Add(194, System.Drawing.Color.FromArgb(76, 0, 153));
                    __dicCADIndexColor.Add(195, System.Drawing.Color.FromArgb(114, 76, 153));
                    __dicCADIndexColor.Add(196, System.Drawing.Color.FromArgb(63, 0, 127));
                    __dicCADIndexColor.Add(197, System.Drawing.Color.FromArgb(95, 63, 127));
                    __dicCADIndexColor.Add(198, System.Drawing.Color.FromArgb(38, 0, 76));
                    __dicCADIndexColor.Add(199, System.Drawing.Color.FromArgb(57, 38, 76));
                    __dicCADIndexColor.Add(200, System.Drawing.Color.FromArgb(191, 0, 255));
                    __dicCADIndexColor.Add(201, System.Drawing.Color.FromArgb(223, 127, 255));
                    __dicCADIndexColor.Add(202, System.Drawing.Color.FromArgb(153, 0, 204));
                    __dicCADIndexColor.Add(203, System.Drawing.Color.FromArgb(178, 102, 204));
                    __dicCADIndexColor.Add(204, System.Drawing.Color.FromArgb(114, 0, 153));
                    __dicCADIndexColor.Add(205, System.Drawing.Color.FromArgb(133, 76, 153));
                    __dicCADIndexColor.Add(206, System.Drawing.Color.FromArgb(95, 0, 127));
                    __dicCADIndexColor.Add(207, System.Drawing.Color.FromArgb(111, 63, 127));
                    __dicCADIndexColor.Add(208, System.Drawing.Color.FromArgb(57, 0, 76));
                    __dicCADIndexColor.Add(209, System.Drawing.Color.FromArgb(66, 38, 76));
                    __dicCADIndexColor.Add(210, System.Drawing.Color.FromArgb(255, 0, 255));
                    __dicCADIndexColor.Add(211, System.Drawing.Color.FromArgb(255, 127, 255));
                    __dicCADIndexColor.Add(212, System.Drawing.Color.FromArgb(204, 0, 204));
                    __dicCADIndexColor.Add(213, System.Drawing.Color.FromArgb(204, 102, 204));
                    __dicCADIndexColor.Add(214, System.Drawing.Color.FromArgb(153, 0, 153));
                    __dicCADIndexColor.Add(215, System.Drawing.Color.FromArgb(153, 76, 153));
                    __dicCADIndexColor.Add(216, System.Drawing.Color.FromArgb(127, 0, 127));
                    __dicCADIndexColor.Add(217, System.Drawing.Color.FromArgb(127, 63, 127));
                    __dicCADIndexColor.Add(218, System.Drawing.Color.FromArgb(76, 0, 76));
                    __dicCADIndexColor.Add(219, System.Drawing.Color.FromArgb(76, 38, 76));
                    __dicCADIndexColor.Add(220, System.Drawing.Color.FromArgb(255, 0, 191));
                    __dicCADIndexColor.Add(221, System.Drawing.Color.FromArgb(255, 127, 223));
                    __dicCADIndexColor.Add(222, System.Drawing.Color.FromArgb(204, 0, 153));
                    __dicCADIndexColor.Add(223, System.Drawing.Color.FromArgb(204, 102, 178));
                    __dicCADIndexColor.Add(224, System.Drawing.Color.FromArgb(153, 0, 114));
                    __dicCADIndexColor.Add(225, System.Drawing.Color.FromArgb(153, 76, 133));
                    __dicCADIndexColor.Add(226, System.Drawing.Color.FromArgb(127, 0, 95));
                    __dicCADIndexColor.Add(227, System.Drawing.Color.FromArgb(127, 63, 111));
                    __dicCADIndexColor.Add(228, System.Drawing.Color.FromArgb(76, 0, 57));
                    __dicCADIndexColor.Add(229, System.Drawing.Color.FromArgb(76, 38, 66));
                    __dicCADIndexColor.Add(230, System.Drawing.Color.FromArgb(255, 0, 127));
                    __dicCADIndexColor.Add(231, System.Drawing.Color.FromArgb(255, 127, 191));
                    __dicCADIndexColor.Add(232, System.Drawing.Color.FromArgb(204, 0, 102));
                    __dicCADIndexColor.Add(233, System.Drawing.Color.FromArgb(204, 102, 153));
                    __dicCADIndexColor.Add(234, System.Drawing.Color.FromArgb(153, 0, 76));
                    __dicCADIndexColor.Add(235, System.Drawing.Color.FromArgb(153, 76, 114));
                    __dicCADIndexColor.Add(236, System.Drawing.Color.FromArgb(127, 0, 63));
                    __dicCADIndexColor.Add(237, System.Drawing.Color.FromArgb(127, 63, 95));
                    __dicCADIndexColor.Add(238, System.Drawing.Color.FromArgb(76, 0, 38));
                    __dicCADIndexColor.Add(239, System.Drawing.Color.FromArgb(76, 38, 57));
                    __dicCADIndexColor.Add(240, System.Drawing.Color.FromArgb(255, 0, 63));
                    __dicCADIndexColor.Add(241, System.Drawing.Color.FromArgb(255, 127, 159));
                    __dicCADIndexColor.Add(242, System.Drawing.Color.FromArgb(204, 0, 51));
                    __dicCADIndexColor.Add(243, System.Drawing.Color.FromArgb(204, 102, 127));
                    __dicCADIndexColor.Add(244, System.Drawing.Color.FromArgb(153, 0, 38));
                    __dicCADIndexColor.Add(245, System.Drawing.Color.FromArgb(153, 76, 95));
                    __dicCADIndexColor.Add(246, System.Drawing.Color.FromArgb(127, 0, 31));
                    __dicCADIndexColor.Add(247, System.Drawing.Color.FromArgb(127, 63, 79));
                    __dicCADIndexColor.Add(248, System.Drawing.Color.FromArgb(76, 0, 19));
                    __dicCADIndexColor.Add(249, System.Drawing.Color.FromArgb(76, 38, 47));
                    __dicCADIndexColor.Add(250, System.Drawing.Color.FromArgb(51, 51, 51));
                    __dicCADIndexColor.Add(251, System.Drawing.Color.FromArgb(91, 91, 91));
                    __dicCADIndexColor.Add(252, System.Drawing.Color.FromArgb(132, 132, 132));
                    __dicCADIndexColor.Add(253, System.Drawing.Color.FromArgb(173, 173, 173));
                    __dicCADIndexColor.Add(254, System.Drawing.Color.FromArgb(214, 214, 214));
                    __dicCADIndexColor.Add(255, System.Drawing.Color.FromArgb(255, 255, 255));
                }
                // The table is filled once and then shared by every signature call on this helper.
                return __dicCADIndexColor;
            }
        }

        #region   实例化对象
        /// <summary>
        /// These backing fields stay null until the matching property is first read. Code should go
        /// through the properties so that creation happens.
        /// </summary>
        private CaxaInfoLib.IEBInfo __ebInfo = null;
        private CaxaInfoLib.IDWGInfo __dwgInfo = null;
        private Dictionary<int, Color> __dicCADIndexColor = null;
	    #endregion

        #region  提取
        /// <summary>
        /// Reads one file's title block and BOM and maps them through the extraction configuration.
        /// The result is a graph node whose entity and relation come from the title block and whose
        /// children are one node per BOM row.
        /// </summary>
        public BritezaGraphNode ExtractSingle(string _strPathFile, IList<BritezaObject> _lstFileExtractCfg)
        {
            BritezaObject objTitleInfo = null;
            IList<BritezaObject> lstDetailInfo = null;
            // _ReadFileInfo opens and closes the file itself, so the file is already closed when
            // the mapping runs. A failure to open throws before any mapping.
            _ReadFileInfo(_strPathFile, out objTitleInfo, out lstDetailInfo);
            BritezaGraphNode objReturn = _ConvertFileInfo2ExtractInfo(objTitleInfo, lstDetailInfo, _lstFileExtractCfg);
            // Both path properties are written after the configured mapping. A config row whose
            // MatchProp lowercases to fullpath is therefore overwritten by the path.
            if (null != objReturn)
            {
                //增加图纸路径作为匹配关系，_补充属性关系列
                objReturn.entity.SetPropVal("fullpath", _strPathFile);
                objReturn.entity.SetPropVal("*fullpath*", _strPathFile);
            }
            return objReturn;
        }
        #endregion
        #region  写入
        /// <summary>
        /// Builds one title-block property set from the given graph nodes according to the write
        /// config, then stores it in the file's title block. An empty config returns at once
        /// without touching the file; a null config throws when Count is read.
        /// </summary>
        public void WriteSingle(string _strPathFile, IList<BritezaGraphNode> _lstWriteInfo, IList<BritezaObject> _lstFileWriteCfg)
        {
            if (_lstFileWriteCfg.Count == 0)
                return;
            BritezaObject objTitleInfo = _ConvertWriteInfo2FileTitleInfo(_lstWriteInfo, _lstFileWriteCfg);
            // _WriteFileInfo does nothing when no config row matched a defined property, because
            // the serialised string is then empty.
            _WriteFileInfo(_strPathFile, objTitleInfo);
        }
        #endregion
        #region  签名
        /// <summary>
        /// Stamps every page of the file with each signature row: the name cell as a picture or
        /// text, plus the date cell as text. It then saves in the file's own version. Each row
        /// supplies NameLocation, SignContent, TimeLocation, TimeContent, UseTemplateFont, Font and
        /// optionally *SignPicturePathFile.
        /// </summary>
        public void SignatureSingle(string _strPathFile, IList<BritezaObject> _lstSignature)
        {
            //先打开文件
            if (!m_ebInfo.OpenFile(_strPathFile))
            {
                // This is thrown before the try block, so CloseFile is not called when the open
                // fails.
                throw new Exception(string.Format("caxainfo反写时打开文件失败!文件:{0}",_strPathFile));
            }
            try
            {
                // The same component object is used through a second interface for the paper count
                // and the file version; no separate instance is created.
                CaxaInfoLib.ICxDraftInfo _iCxDraftInfo = m_ebInfo as CaxaInfoLib.ICxDraftInfo;
                ulong uiPageCount = _iCxDraftInfo.GetPaperCount();
                // The value 3 in both casts is a fallback used when GetFileVersion throws. Either
                // way, the version is raised to at least exb_2004 before saving.
                EXB_VER _exbver = (CaxaInfoLib.EXB_VER)3;
                CX_EXB_VER pVer = (CX_EXB_VER)3;
                //获取并保存文件的版本，以免改变原图的版本属性
                try
                {
                    // Reading the version first and saving with it keeps the file in its original
                    // format. Any exception here is swallowed and the fallback value stays.
                    _iCxDraftInfo.GetFileVersion(_strPathFile, ref pVer);
                    _exbver = (EXB_VER)pVer;
                }
                catch
                {

                }
                // A version below exb_2004 is replaced with exb_2004, so older files are saved in
                // that format.
                if (_exbver<EXB_VER.exb_2004)
                {
                    _exbver=EXB_VER.exb_2004;
                }
                // Declared outside both loops and passed by ref, so each signature row hands
                // String2FontColor whatever font the previous row left behind. The colour, by
                // contrast, is reset to Color.Empty for every row.
                System.Drawing.Font _objFont = null;
                //逐页插入签名、签名时间
                for (int uiPageIndex = 0; uiPageIndex < (int)uiPageCount;uiPageIndex++ )
                {
                    // SetCurrentPaper selects the page that the header calls in this iteration
                    // work on; page indexes run from 0 to the count minus 1.
                    m_ebInfo.SetCurrentPaper(uiPageIndex);
                    //逐行签名
                    foreach(var objSignature in _lstSignature)
                    {
                        // Values are read by fixed property names. NameLocation and TimeLocation
                        // identify the header cells passed to SetSimplexHeaderInfo; SignContent
                        // and TimeContent are the text written into them.
                        var colLocateSignature = objSignature.GetPropVal("NameLocation");
                        var colValueSignature = objSignature.GetPropVal("SignContent");
                        var colLocateSignatureDate = objSignature.GetPropVal("TimeLocation");
                        var colValueSignatureDate = objSignature.GetPropVal("TimeContent");
                        // ConvertToBool decides whether the configured font is ignored and the
                        // text is written without inline font codes.
                        bool isUseTemplateFont = CommonFunction.ConvertToBool(objSignature.GetPropVal("UseTemplateFont"));
                        System.Drawing.Color _objColor = System.Drawing.Color.Empty;
                        FontColorHelper.String2FontColor(objSignature.GetPropVal("Font"), ref _objFont, ref _objColor);
                        //清空该列信息
                        m_ebInfo.SetSimplexHeaderInfo(colLocateSignature, "");
                        m_ebInfo.SetSimplexHeaderInfo(colLocateSignatureDate, "");
                        //清空图片信息
                        m_ebInfo.DeleteImageOnHeader(colLocateSignature);
                        //保存本行签名数据
                        if (objSignature.IsPropDefine("*SignPicturePathFile"))
                        {
                            // Only the name cell takes a picture; the date cell is still written
                            // as text below.
                            m_ebInfo.SetImageOnHeader(objSignature.GetPropVal("*SignPicturePathFile"), colLocateSignature, 0, true);
                        }
                        else
                        {
                            // Plain text is written when the template font is requested or no font
                            // was parsed. Otherwise the text is wrapped in inline font codes.
                            if (isUseTemplateFont || _objFont == null)
                            {
                                m_ebInfo.SetSimplexHeaderInfo(colLocateSignature, colValueSignature);
                            }
                            else
                            {
                                string strCADContentInfo = "";
                                //获取当前颜色对应的色号参数
                                if (m_dicCADIndexColor.ContainsValue(_objColor))
                                {
                                    // Example: font name F, a matched key of 1 and content X give
                                    // {\fF|b0|i0;\f^F|b0|i0;\C1;X}. Because indexes can share a
                                    // colour, the key is whichever matching entry the dictionary
                                    // enumerates first. Matching uses Color equality, which
                                    // compares more than the three channels.
                                    int iColorKey = m_dicCADIndexColor.FirstOrDefault(q => q.Value == _objColor).Key;
                                    strCADContentInfo = @"{\f" + _objFont.Name + @"|b0|i0;\f^" + _objFont.Name + @"|b0|i0;\C" + iColorKey + ";" + colValueSignature + "}";
                                }
                                else
                                {
                                    // When the colour has no table entry, including Color.Empty,
                                    // only the font codes are emitted and no \C code is written.
                                    strCADContentInfo = @"{\f" + _objFont.Name + @"|b0|i0;\f^" + _objFont.Name + @"|b0|i0;" + colValueSignature + "}";
                                }
                                m_ebInfo.SetSimplexHeaderInfo(colLocateSignature, strCADContentInfo);
                            }
                        }
                        //以字符串插入签名时间
                        colValueSignatureDate = colValueSignatureDate.Replace("\\", "%\\");
                        m_ebInfo.SetSimplexHeaderInfo(colLocateSignatureDate, colValueSignatureDate);
                    }
                }
                // The file is saved once after all pages, over the same path. If any cell call
                // throws, SaveAsExbFile is not reached, and the finally block still closes the
                // file.
                m_ebInfo.SaveAsExbFile(_strPathFile, _exbver);
            }
            finally
            {
                m_ebInfo.CloseFile();
            }
        }
        #endregion
        #region 批量接口
        /// <summary>
        /// Extracts each path in order into a list aligned with the input. The first file that
        /// throws stops the batch, and the partial list is lost because the exception propagates.
        /// </summary>
        public IList<BritezaGraphNode> Extract(IList<string> _lstPathFile, IList<BritezaObject> _lstFileExtractCfg)
        {
            try
            {
                IList<BritezaGraphNode> lstReturn = new List<BritezaGraphNode>();
                foreach (var curPathFile in _lstPathFile)
                {
                    // ExtractSingle never returns null, because the conversion always creates a
                    // root node, so every input path has an entry.
                    lstReturn.Add(ExtractSingle(curPathFile, _lstFileExtractCfg));
                }
                return lstReturn;
            }
            catch
            {
                // The catch only rethrows, so exceptions reach the caller unchanged, with their
                // stack trace.
                throw;
            }
        }
        /// <summary>
        /// Writes each dictionary entry, using the key as the file path and the value as that
        /// file's graph nodes. Files written before a failure keep their saved changes; later files
        /// are not touched.
        /// </summary>
        public void Write(Dictionary<string, IList<BritezaGraphNode>> _dicFileWriteInfo, IList<BritezaObject> _lstFileWriteCfg)
        {
            try
            {
                foreach (var curFileWriteInfo in _dicFileWriteInfo)
                {
                    // Every file receives the same _lstFileWriteCfg; only the node list differs
                    // per file.
                    WriteSingle(curFileWriteInfo.Key, curFileWriteInfo.Value, _lstFileWriteCfg);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Signs each file with its own list of signature rows. As with Write, files already signed
        /// before a failure stay signed.
        /// </summary>
        public void Signature(Dictionary<string, IList<BritezaObject>> _dicFileSignatureInfo)
        {
            try
            {
                foreach (var curFileSignatureInfo in _dicFileSignatureInfo)
                {
                    this.SignatureSingle(curFileSignatureInfo.Key, curFileSignatureInfo.Value);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region  获取标题栏块
        /// <summary>
        /// Returns the field names of the file's title block, in the order the header string lists
        /// them, without their values.
        /// </summary>
        public IList<string> GetTitleAllBlock(string _strPathFile)
        {
            IList<string> lstReturn = new List<string>();
            //先打开文件
            if (!m_ebInfo.OpenFile(_strPathFile))
            {
                // This is thrown before the try, so no CloseFile call is made for a file that
                // failed to open.
                throw new Exception(string.Format("caxainfo获取标题栏块时打开文件失败!文件:{0}",_strPathFile));
            }
            int iTitleLength = 0;
            try
            {
                string strTitleInfo = "";
                // When CheckHeaderInfo returns false, GetHeaderInfo is called once more before the
                // read that is used. The second call overwrites both ref arguments, so only its
                // result is parsed.
                if (!m_ebInfo.CheckHeaderInfo())
                {
                    m_ebInfo.GetHeaderInfo(ref iTitleLength, ref strTitleInfo);
                }
                //获取标题栏
                m_ebInfo.GetHeaderInfo(ref iTitleLength, ref strTitleInfo);
                lstReturn = _ParseTitleBlocks(strTitleInfo);
                return lstReturn;
            }
            catch
            {
                throw;
            }
            finally
            {
                m_ebInfo.CloseFile();
            }
        }
        #endregion
        #region 内部实现
        #region  文件与图形数据间的转换
        /// <summary>
        /// Opens the file, reads the title-block string and, if present, the BOM header and rows,
        /// then parses them into objects. Both outputs are initialised first, so a file without a
        /// BOM yields an empty list rather than null.
        /// </summary>
        private void _ReadFileInfo(string _strPathFile, out BritezaObject _objTitleInfo, out IList<BritezaObject> _lstBomInfo)
        {
            _objTitleInfo = new BritezaObject();
            _lstBomInfo = new List<BritezaObject>();
            //打开文件
            if (!m_ebInfo.OpenFile(_strPathFile))
            {
                // The out parameters already hold an empty object and list at this point, but the
                // exception means callers never see them.
                throw new Exception(string.Format("caxainfo提取时打开文件失败!文件:{0}",_strPathFile));
            }
            int iTitleLength = 0;
            try
            {
                //获取标题栏
                string strTitleInfo = "";
                // Same two-step header read as in GetTitleAllBlock: an extra GetHeaderInfo call
                // when CheckHeaderInfo is false, then the call whose result is parsed.
                if (!m_ebInfo.CheckHeaderInfo())
                {
                    m_ebInfo.GetHeaderInfo(ref iTitleLength, ref strTitleInfo);
                }
                m_ebInfo.GetHeaderInfo(ref iTitleLength, ref strTitleInfo);
                _objTitleInfo = _TitleInfoToObject(strTitleInfo);
                //获取明细表(目前只支持一个)
                int iBomInfoLength = 0;
                string strBomInfo = "";
                // Only one BOM is read. If CheckBomInfo is false, the list stays empty and no
                // child nodes are produced later.
                if (m_ebInfo.CheckBomInfo())//检查有无明细表
                {
                    int iBomHeadInfoLength = 0;
                    string strBomHeadInfo = "";
                    // The header is read first because _BomInfoToListObject uses its column names
                    // as the property names of every row.
                    m_ebInfo.GetBomHeaderInfo(ref iBomHeadInfoLength, ref strBomHeadInfo); //获取明细表的表头信息
                    m_ebInfo.GetBomInfo(ref iBomInfoLength, ref strBomInfo);//获取明细表的具体信息
                    // Throws if any row's field count differs from the header's; the finally block
                    // below still closes the file.
                    _lstBomInfo = _BomInfoToListObject(strBomHeadInfo, strBomInfo);
                }
            }
            finally
            {
                m_ebInfo.CloseFile();
            }
        }
        /// <summary>
        /// Serialises the object to name^value&amp;name^value form and hands it to SetHeaderInfo.
        /// Returns early, without opening the file, when the object is null.
        /// </summary>
        private void _WriteFileInfo(string _strPathFile, BritezaObject _objTitleInfo)
        {
            //非空检查
            if (null == _objTitleInfo)
                return ;
            //转换并检查
            string strTitleInfo = _ObjectToTitleInfo(_objTitleInfo);
            // An object with no properties serialises to an empty string, which also ends the call
            // here without opening the file.
            if (string.IsNullOrEmpty(strTitleInfo))
                return;
            //打开文件
            if (!m_ebInfo.OpenFile(_strPathFile))
            {
                // This is thrown before the try, so CloseFile is not reached for a file that
                // failed to open.
                throw new Exception(string.Format("caxainfo反写时打开文件失败!文件:{0}",_strPathFile));
            }
            try
            {
                //写入标题栏
                m_ebInfo.SetHeaderInfo(strTitleInfo, "^", "&");
                //保存
                EXB_VER _exbver = (CaxaInfoLib.EXB_VER)0;
                DWG_VER _dwgver = (CaxaInfoLib.DWG_VER)0;
                if (m_ebInfo.GetSupportedFileVersion(ref _exbver, ref _dwgver))
                {
                    m_ebInfo.SaveAsExbFile(_strPathFile, _exbver);
                }
            }
            finally
            {
                m_ebInfo.CloseFile();
            }
        }

        /// <summary>
        /// The root node comes from the title-block config rows, and each BOM row becomes a child
        /// built from the detail config rows. The root is always created, even when the title block
        /// has no matching fields.
        /// </summary>
        private BritezaGraphNode _ConvertFileInfo2ExtractInfo(BritezaObject _objTitleInfo, IList<BritezaObject> _lstDetailInfo, IList<BritezaObject> _lstFileExtractCfg)
        {
            //检查块必定存在
            BritezaGraphNode objReturn = _ConvertFileTitleInfo2ExtractInfo(_objTitleInfo, _lstFileExtractCfg);
            IList<BritezaGraphNode> _lstDetailExtractInfo = _ConvertFileDetailInfo2ExtractInfo(_lstDetailInfo, _lstFileExtractCfg);
            // Children are added in BOM row order, so a child's index matches its row's index.
            foreach (var curDetail in _lstDetailExtractInfo)
            {
                objReturn.AddChildNode(curDetail);
            }
            return objReturn;
        }
        /// <summary>
        /// Applies every config row whose LocationType is not 1 to the title block. Each row names
        /// a title field to read, a target property (lowercased), whether the value goes to the
        /// relation instead of the entity, a default value, a blank strategy and replace rules.
        /// </summary>
        private BritezaGraphNode _ConvertFileTitleInfo2ExtractInfo(BritezaObject _objTitleInfo, IList<BritezaObject> _lstFileExtractCfg)
        {
            BritezaGraphNode objReturn = new BritezaGraphNode();
            // Entity and relation are always created, so properties can be set on either side
            // without null checks.
            objReturn.entity = new BritezaObject();
            objReturn.relation = new BritezaLink();
            // Tracks, for each lowercased MatchProp, whether some earlier row for that property
            // found its field in the title block.
            Dictionary<string, bool> dicExtractLocationExit = new Dictionary<string, bool>();
            foreach (var curfileExtractCfg in _lstFileExtractCfg)
            {
                var colExtractLocation = curfileExtractCfg.GetPropVal("ExtractLocation");
                var colLocationType = curfileExtractCfg.GetPropVal("LocationType");
                // MatchProp is lowercased, so rows that differ only in case write the same
                // property and share one entry in dicExtractLocationExit.
                var colMatchProp = curfileExtractCfg.GetPropVal("MatchProp").ToLower();
                var colIsLinkProp = curfileExtractCfg.GetPropVal("IsLinkProp");
                var colDefaultVaule = curfileExtractCfg.GetPropVal("DefaultVaule");
                //最简做法要求配置的提取位置是固定的，而标题块中的定位检索
                int iLocationType = 0;
                bool bIsLinkProp = false;
                // A missing or unparsable LocationType becomes 0, and anything other than 1 is
                // forced to 0. Only exactly 1 marks a BOM row setting; those rows are skipped here
                // and handled in _ConvertFileDetailInfo2ExtractInfo.
                int.TryParse(colLocationType, out iLocationType);
                if (iLocationType != 1)
                    iLocationType = 0;
                bIsLinkProp = CommonFunction.ConvertToBool(colIsLinkProp);
                if (iLocationType == 1)
                {
                    continue;
                }
                else
                //标题块提取模式
                {
                    //检查该标题栏位置是否存在
                    if (!dicExtractLocationExit.ContainsKey(colMatchProp))
                    {
                        dicExtractLocationExit.Add(colMatchProp, _objTitleInfo.IsPropDefine(colExtractLocation));
                    }
                    else
                    {
                        if (!_objTitleInfo.IsPropDefine(colExtractLocation) || dicExtractLocationExit[colMatchProp])
                        {
                            continue;
                        }
                        else
                        {
                            dicExtractLocationExit[colMatchProp] = true;
                        }
                    }
                    //获取提取值
                    string strTitleValue;
                    if (!_objTitleInfo.IsPropDefine(colExtractLocation))
                    {
                        // The default is used as it is; the blank strategy and replace rules apply
                        // only to values read from the title block.
                        strTitleValue = colDefaultVaule;
                    }
                    else
                    {
                        // Cleanup below runs in a fixed order: start trim, end trim, space
                        // removal, then replace rules.
                        strTitleValue = _objTitleInfo.GetPropVal(colExtractLocation);
                        var colBlankStrategy = curfileExtractCfg.GetPropVal("BlankStrategy");
                        int iBlankStrategyValue = 0;
                        // BlankStrategy is a bit set: 1 trims the start, 2 trims the end, and 4
                        // removes every space character. For "  A B  ", 3 gives "A B" and 4 gives
                        // "AB". The trims remove any whitespace, including line breaks, while 4
                        // removes only the plain space. An unparsable value gives 0 and leaves the
                        // text untouched.
                        int.TryParse(colBlankStrategy, out iBlankStrategyValue);
                        //根据是否有换行效果决定输入值
                        if ((iBlankStrategyValue & 1) != 0)
                        {
                            strTitleValue = strTitleValue.TrimStart();
                        }
                        if ((iBlankStrategyValue & 2) != 0)
                        {
                            strTitleValue = strTitleValue.TrimEnd();
                        }
                        if ((iBlankStrategyValue & 4) != 0)
                        {
                            strTitleValue = strTitleValue.Replace(" ", "");
                        }
                        //替换规则
                        var colReplaceRule = curfileExtractCfg.GetPropVal("ReplaceRule");
                        Dictionary<string, string> _dicReplaceRule = null;
                        try
                        {
                            _dicReplaceRule = JsonConvert.DeserializeObject<Dictionary<string, string>>(colReplaceRule);
                        }
                        catch
                        {

                        }
                        if (null != _dicReplaceRule)
                        {
                            foreach (var curReplaceRule in _dicReplaceRule)
                            {
                                // Each pattern runs case-insensitively on the previous rule's
                                // output. Characters such as . or ( in a key act as regex syntax,
                                // not as literal text.
                                strTitleValue = Regex.Replace(strTitleValue, curReplaceRule.Key, curReplaceRule.Value, RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    // When IsLinkProp is true the value is stored on the relation, otherwise on
                    // the entity, so the same property name can land on either side depending on
                    // the row.
                    if (!bIsLinkProp)
                    {
                        objReturn.entity.SetPropVal(colMatchProp, strTitleValue);
                    }
                    else
                    {
                        objReturn.relation.SetPropVal(colMatchProp, strTitleValue);
                    }
                }
            }
            return objReturn;
        }
        /// <summary>
        /// Builds one node per BOM row, using only config rows whose LocationType is exactly 1; for
        /// these rows, ExtractLocation names a BOM column. The same first-wins rule, default, blank
        /// strategy and replace rules as for the title block apply to each row.
        /// </summary>
        private IList<BritezaGraphNode> _ConvertFileDetailInfo2ExtractInfo(IList<BritezaObject> _lstDetailInfo, IList<BritezaObject> _lstFileExtractCfg)
        {
            IList<BritezaGraphNode> lstReturn = new List<BritezaGraphNode>();
            foreach (var curDetailInfo in _lstDetailInfo)
            {
                BritezaGraphNode objNode = new BritezaGraphNode();
                // The node is added before it is filled, so a BOM row that no config row matches
                // still produces an empty child.
                lstReturn.Add(objNode);
                objNode.entity = new BritezaObject();
                objNode.relation = new BritezaLink();
                // Reset for every BOM row, so the first-wins rule for a property is decided
                // separately in each row.
                Dictionary<string, bool> dicExtractLocationExit = new Dictionary<string, bool>();
                foreach (var curfileExtractCfg in _lstFileExtractCfg)
                {
                    var colExtractLocation = curfileExtractCfg.GetPropVal("ExtractLocation");
                    var colLocationType = curfileExtractCfg.GetPropVal("LocationType");
                    var colMatchProp = curfileExtractCfg.GetPropVal("MatchProp").ToLower();
                    var colIsLinkProp = curfileExtractCfg.GetPropVal("IsLinkProp");
                    var colDefaultVaule = curfileExtractCfg.GetPropVal("DefaultVaule");
                    int iLocationType = 0;
                    bool bIsLinkProp = false;
                    int.TryParse(colLocationType, out iLocationType);
                    bool.TryParse(colIsLinkProp, out bIsLinkProp);
                    // This is the reverse of the title-block filter: only exactly 1 applies here,
                    // and an unparsable value counts as 0 and is skipped.
                    if (iLocationType != 1)
                    {
                        continue;
                    }
                    // ConvertToBool sets the final IsLinkProp value, as in the title-block
                    // conversion.
                    bIsLinkProp = CommonFunction.ConvertToBool(colIsLinkProp);
                    //检查该明细位置是否存在
                    if (!dicExtractLocationExit.ContainsKey(colMatchProp))
                    {
                        dicExtractLocationExit.Add(colMatchProp, curDetailInfo.IsPropDefine(colExtractLocation));
                    }
                    else
                    {
                        if (!curDetailInfo.IsPropDefine(colExtractLocation) || dicExtractLocationExit[colMatchProp])
                        {
                            continue;
                        }
                        else
                        {
                            dicExtractLocationExit[colMatchProp] = true;
                        }
                    }
                    //获取提取值
                    string strDetailValue;
                    // A column missing from this row falls back to DefaultVaule, without any blank
                    // or replace cleanup.
                    if (!curDetailInfo.IsPropDefine(colExtractLocation))
                    {
                        strDetailValue = colDefaultVaule;
                    }
                    else
                    {
                        strDetailValue = curDetailInfo.GetPropVal(colExtractLocation);
                        var colBlankStrategy = curfileExtractCfg.GetPropVal("BlankStrategy");
                        int iBlankStrategyValue = 0;
                        int.TryParse(colBlankStrategy, out iBlankStrategyValue);
                        if ((iBlankStrategyValue & 1) != 0)
                        {
                            strDetailValue = strDetailValue.TrimStart();
                        }
                        if ((iBlankStrategyValue & 2) != 0)
                        {
                            strDetailValue = strDetailValue.TrimEnd();
                        }
                        if ((iBlankStrategyValue & 4) != 0)
                        {
                            strDetailValue = strDetailValue.Replace(" ", "");
                        }
                        //替换规则
                        var colReplaceRule = curfileExtractCfg.GetPropVal("ReplaceRule");
                        Dictionary<string, string> _dicReplaceRule = null;
                        try
                        {
                            _dicReplaceRule = JsonConvert.DeserializeObject<Dictionary<string, string>>(colReplaceRule);
                        }
                        catch
                        {

                        }
                        if (null != _dicReplaceRule)
                        {
                            foreach (var curReplaceRule in _dicReplaceRule)
                            {
                                strDetailValue = Regex.Replace(strDetailValue, curReplaceRule.Key, curReplaceRule.Value, RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    if (!bIsLinkProp)
                    {
                        objNode.entity.SetPropVal(colMatchProp, strDetailValue);
                    }
                    else
                    {
                        objNode.relation.SetPropVal(colMatchProp, strDetailValue);
                    }
                }
            }
            return lstReturn;
        }
        /// <summary>
        /// For each write config row whose MatchClass, MatchProp and WriteLocation are all
        /// non-empty, searches the nodes for a value and stores it under WriteLocation in the
        /// returned title-block object. A row whose search finds no defined property adds nothing.
        /// </summary>
        private BritezaObject _ConvertWriteInfo2FileTitleInfo(IList<BritezaGraphNode> _lstNodeWriteInfo, IList<BritezaObject> _lstFileWriteCfg)
        {
            BritezaObject objReturn = new BritezaObject();
            foreach (var curFileWriteCfg in _lstFileWriteCfg)
            {
                var colMatchClass = curFileWriteCfg.GetPropVal("MatchClass");
                var colMatchProp = curFileWriteCfg.GetPropVal("MatchProp");
                var colWriteLocation = curFileWriteCfg.GetPropVal("WriteLocation");
                // Rows missing any of the three settings are ignored without error.
                if (string.IsNullOrEmpty(colMatchClass) || string.IsNullOrEmpty(colMatchProp) || string.IsNullOrEmpty(colWriteLocation))
                    continue;
                string strDefineValue = "";
                bool bDefine = false;
                // The search stops at the first node whose entity type equals MatchClass, even
                // when that entity lacks the property. Only if the entity does not match is the
                // node's relation lType compared the same way. A node matching on both sides
                // therefore only supplies the entity's value.
                foreach (var curNodeWriteInfo in _lstNodeWriteInfo)
                {
                    // MatchClass is compared under the current culture, ignoring case. A node with
                    // a null entity goes straight to its relation check.
                    if (null != curNodeWriteInfo.entity && string.Equals(colMatchClass, curNodeWriteInfo.entity.type, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (curNodeWriteInfo.entity.IsPropDefine(colMatchProp))
                        {
                            bDefine = true;
                            strDefineValue = curNodeWriteInfo.entity.GetPropVal(colMatchProp);
                        }
                        break;
                    }
                    if (null != curNodeWriteInfo.relation)
                    {
                        if (!string.Equals(colMatchClass, curNodeWriteInfo.relation.lType, StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        else
                        {
                            // The assignment inside the condition stores IsPropDefine's result in
                            // bDefine. A matching relation without the property therefore leaves
                            // bDefine false and still ends the search.
                            if (bDefine = curNodeWriteInfo.relation.IsPropDefine(colMatchProp))
                            {
                                bDefine = true;
                                strDefineValue = curNodeWriteInfo.relation.GetPropVal(colMatchProp);
                            }
                            break;
                        }
                    }
                }
                // Example: a row with MatchClass part, MatchProp code and WriteLocation X, and a
                // first node with entity type Part and code 12, yields X = 12.
                if (bDefine)
                {
                    objReturn.SetPropVal(colWriteLocation, strDefineValue);
                }
            }
            // Properties are set in config order; when two rows share a WriteLocation, the later
            // row's SetPropVal call comes last.
            return objReturn;
        }
        /// <summary>
        /// 将标题栏字符串解析成一个Object
        /// </summary>
        /// <param name="_strHeadInfo"></param>
        /// <returns></returns>
        private BritezaObject _TitleInfoToObject(string _strHeadInfo)
        {
            // Input has the form A^1&B^2: fields are split on & and each field on ^. Fields with
            // no ^ or with more than one ^ are dropped, so A^1&B^2^3&C yields only A = 1. An empty
            // string yields an empty object.
            BritezaObject objReturn = new BritezaObject();
            string[] arrField = _strHeadInfo.Split(new char[] { '&' });
            foreach (var f in arrField)
            {
                List<string> lstKV = f.Split(new char[] { '^' }).ToList();
                if (lstKV.Count != 2)
                {
                    continue;
                }
                // The part before ^ becomes the property name and the part after it the value;
                // neither is trimmed.
                objReturn.SetPropVal(lstKV[0], lstKV[1]);
            }
            return objReturn;
        }
        /// <summary>
        /// The header is one ^-separated list of column names. Rows are separated by &amp;, and
        /// each row is a ^-separated list aligned with the header by position. Example: header N^Q
        /// and rows a^1&amp;b^2 give {N:a, Q:1} and {N:b, Q:2}.
        /// </summary>
        private IList<BritezaObject> _BomInfoToListObject(string _strBomHeadInfo, string _strBomInfo)
        {
            IList<BritezaObject> objReturn = new List<BritezaObject>();
            List<string> lstBomHeadInfo = _strBomHeadInfo.Split(new char[] { '^' }).ToList();
            string[] arrRow = _strBomInfo.Split(new char[] { '&' });
            foreach (var row in arrRow)
            {
                BritezaObject objRow = new BritezaObject();
                List<string> lstBomInfo = row.Split(new char[] { '^' }).ToList();
                // A ^ or & inside a cell shifts the count, which aborts the whole extraction with
                // both strings in the message. An empty BOM string still splits into one row with
                // one empty field, so it passes only when the header has exactly one column.
                if (lstBomInfo.Count != lstBomHeadInfo.Count)
                {
                    throw new Exception(string.Format("exb图纸的明细表存在未预期字符(^或&),导致提取无法匹配!表头:{0}，\r\n表内容:{1}\r\n检测错误内容:{2}\r\n数量:[列]:{3},[当前]:{4}",
                        _strBomHeadInfo, _strBomInfo, row, lstBomHeadInfo.Count, lstBomInfo.Count));
                }
                for (int i = 0; i < lstBomInfo.Count; i++)
                {
                    // Each value is keyed by the header column at the same position; header names
                    // are used untrimmed.
                    objRow.SetPropVal(lstBomHeadInfo[i], lstBomInfo[i]);
                }
                objReturn.Add(objRow);
            }
            return objReturn;
        }

        /// <summary>
        /// 将标题栏字符串解析成字段名列表
        /// </summary>
        /// <param name="_strHeadInfo"></param>
        /// <returns></returns>
        private IList<string> _ParseTitleBlocks(string _strHeadInfo)
        {
            IList<string> lstReturn = new List<string>();
            string[] arrField = _strHeadInfo.Split(new char[] { '&' });
            foreach (var f in arrField)
            {
                List<string> lstKV = f.Split(new char[] { '^' }).ToList();
                if (lstKV.Count != 2)
                {
                    continue;
                }
                // Only the part before ^ is kept; values are discarded.
                lstReturn.Add(lstKV[0]);
            }
            return lstReturn;
        }
        /// <summary>
        /// Joins the properties as name^value pairs separated by &amp;, the format
        /// _TitleInfoToObject reads back. Example: {A:1, B:2} gives A^1&amp;B^2, and no properties
        /// give an empty string. The order follows the enumeration of properties.
        /// </summary>
        private string _ObjectToTitleInfo(BritezaObject _objTitle)
        {
            string strReturn = string.Empty;
            List<string> lstKVPair = new List<string>();
            foreach (var curKV in _objTitle.properties)
            {
                lstKVPair.Add(curKV.Key + "^" + curKV.Value);
            }
            foreach (var curKVPair in lstKVPair)
            {
                // Each pair is followed by &, and the trailing one is removed below.
                strReturn += curKVPair + "&";
            }
            if (string.IsNullOrEmpty(strReturn))
            {
                return "";
            }
            else
            {
                //去除最后一个&
                strReturn = strReturn.Substring(0, strReturn.Length - 1);
                return strReturn;
            }
        }
        /// <summary>
        /// Builds a BOM content string with one &amp;-separated entry per row. Each entry is the
        /// row's values in header-column order, joined by ^. Unlike the parsers above, null or
        /// empty input throws instead of returning an empty result.
        /// </summary>
        private static string _ListObjectToBomInfo(string _strBomHeadInfo, IList<BritezaObject> _lstObjBomInfo)
        {
            string strReturn = string.Empty;
            if (null == _lstObjBomInfo || _lstObjBomInfo.Count == 0)
            {
                throw new Exception("空对象无法转成exb明细表信息!");
            }
            List<string> lstBomHeadInfo = _strBomHeadInfo.Split(new char[] { '^' }).ToList();
            if (lstBomHeadInfo.Count == 0)
            {
                throw new Exception("明细表无属性对象信息，无法映射写入!");
            }
            string strContent = "";
            foreach (var curRowData in _lstObjBomInfo)
            {
                string strRowContent = "";
                // Columns a row does not define are skipped rather than left empty. With header
                // N^Q, a row {N:a} gives a, while {N:a, Q:1} gives a^1. Rows that define none of
                // the columns are left out.
                foreach (var curColumn in lstBomHeadInfo)
                {
                    if (curRowData.IsPropDefine(curColumn))
                    {
                        strRowContent += curRowData.GetPropVal(curColumn) + "^";
                    }
                }
                if (string.IsNullOrEmpty(strRowContent))
                    continue;
                // Drops this row's trailing ^ before appending the row with its & separator.
                strRowContent = strRowContent.Substring(0, strRowContent.Length - 1);
                strContent += strRowContent + "&";
            }
            // When no row contributes, the result is the empty string.
            if (!string.IsNullOrEmpty(strContent))
                strReturn = strContent.Substring(0, strContent.Length - 1);
            return strReturn;
        }
        #endregion
        #endregion
    }
}
