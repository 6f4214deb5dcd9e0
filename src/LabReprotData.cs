/*
 * Holds a lab report's answers and records as 218 public string fields in a [Serializable] class,
 * so each one is serialized under its own field name and stays null until set. Fields come in
 * numbered groups: fifteen xuanzeti answers, six biaobencaiji groups, four biaobenzhizuo groups
 * and one kunchongjiepou group. When an instance is turned into JSON by field name and handed to
 * AsposeHelper.Writer, each field name becomes the "{name}" placeholder it replaces in the
 * template, so renaming a field changes which placeholder it fills.
 */
using System;
using UnityEngine;

[Serializable]
public class LabReprotData {
    /// <summary>
    /// realname and biaobenzhizuo_diechihua_image are the only fields outside the numbered groups.
    /// </summary>
    public string realname;//姓名
    /// <summary>
    /// Fifteen answers, xuanzeti_1 to xuanzeti_15, with no gaps in the numbering.
    /// </summary>
    public string xuanzeti_1;//选择题-1
    public string xuanzeti_2;
    public string xuanzeti_3;
    public string xuanzeti_4;
    public string xuanzeti_5;
    public string xuanzeti_6;
    public string xuanzeti_7;
    public string xuanzeti_8;
    public string xuanzeti_9;
    public string xuanzeti_10;
    public string xuanzeti_11;
    public string xuanzeti_12;
    public string xuanzeti_13;
    public string xuanzeti_14;
    public string xuanzeti_15;

   /// <summary>
   /// Each biaobencaiji group has a name and a shijian field, then repeats buzhou, jilu, image and
   /// daan per step; group 1 has five steps, groups 2 to 6 have four.
   /// </summary>
   public string biaobencaiji_1_name;//实验1
   public string biaobencaiji_1_shijian;
   public string biaobencaiji_1_buzhou_1;
   public string biaobencaiji_1_jilu_1;
   /// <summary>
   /// The image fields are plain strings like the rest; nothing in this class checks or decodes
   /// their content.
   /// </summary>
   public string biaobencaiji_1_image_1;
   public string biaobencaiji_1_daan_1;
   public string biaobencaiji_1_buzhou_2;
    public string biaobencaiji_1_jilu_2;
    public string biaobencaiji_1_image_2;
    public string biaobencaiji_1_daan_2;
    public string biaobencaiji_1_buzhou_3;
    public string biaobencaiji_1_jilu_3;
    public string biaobencaiji_1_image_3;
    public string biaobencaiji_1_daan_3;
    public string biaobencaiji_1_buzhou_4;
    public string biaobencaiji_1_jilu_4;
    public string biaobencaiji_1_image_4;
    public string biaobencaiji_1_daan_4;
    /// <summary>
    /// Step 5 exists only in group 1, so a _5 placeholder for groups 2 to 6 has no field to fill
    /// it.
    /// </summary>
    public string biaobencaiji_1_buzhou_5;
    public string biaobencaiji_1_jilu_5;
    public string biaobencaiji_1_image_5;
    public string biaobencaiji_1_daan_5;

    /// <summary>
    /// Same layout as group 1, stopping at step 4.
    /// </summary>
    public string biaobencaiji_2_name;//实验2
    public string biaobencaiji_2_shijian;
    public string biaobencaiji_2_buzhou_1;
    public string biaobencaiji_2_jilu_1;
    public string biaobencaiji_2_image_1;
    public string biaobencaiji_2_daan_1;
    public string biaobencaiji_2_buzhou_2;
    public string biaobencaiji_2_jilu_2;
    public string biaobencaiji_2_image_2;
    public string biaobencaiji_2_daan_2;
    public string biaobencaiji_2_buzhou_3;
    public string biaobencaiji_2_jilu_3;
    public string biaobencaiji_2_image_3;
    public string biaobencaiji_2_daan_3;
    public string biaobencaiji_2_buzhou_4;
    public string biaobencaiji_2_jilu_4;
    public string biaobencaiji_2_image_4;
    public string biaobencaiji_2_daan_4;

    public string biaobencaiji_3_name;//实验3
    public string biaobencaiji_3_shijian;
    public string biaobencaiji_3_buzhou_1;
    public string biaobencaiji_3_jilu_1;
    public string biaobencaiji_3_image_1;
    public string biaobencaiji_3_daan_1;
    public string biaobencaiji_3_buzhou_2;
    public string biaobencaiji_3_jilu_2;
    public string biaobencaiji_3_image_2;
    public string biaobencaiji_3_daan_2;
    public string biaobencaiji_3_buzhou_3;
    public string biaobencaiji_3_jilu_3;
    public string biaobencaiji_3_image_3;
    public string biaobencaiji_3_daan_3;
    public string biaobencaiji_3_buzhou_4;
    public string biaobencaiji_3_jilu_4;
    public string biaobencaiji_3_image_4;
    public string biaobencaiji_3_daan_4;

    public string biaobencaiji_4_name;//实验4
    public string biaobencaiji_4_shijian;
    public string biaobencaiji_4_buzhou_1;
    public string biaobencaiji_4_jilu_1;
    public string biaobencaiji_4_image_1;
    public string biaobencaiji_4_daan_1;
    public string biaobencaiji_4_buzhou_2;
    public string biaobencaiji_4_jilu_2;
    public string biaobencaiji_4_image_2;
    public string biaobencaiji_4_daan_2;
    public string biaobencaiji_4_buzhou_3;
    public string biaobencaiji_4_jilu_3;
    public string biaobencaiji_4_image_3;
    public string biaobencaiji_4_daan_3;
    public string biaobencaiji_4_buzhou_4;
    public string biaobencaiji_4_jilu_4;
    public string biaobencaiji_4_image_4;
    public string biaobencaiji_4_daan_4;

    public string biaobencaiji_5_name;//实验5
    public string biaobencaiji_5_shijian;
    public string biaobencaiji_5_buzhou_1;
    public string biaobencaiji_5_jilu_1;
    public string biaobencaiji_5_image_1;
    public string biaobencaiji_5_daan_1;
    public string biaobencaiji_5_buzhou_2;
    public string biaobencaiji_5_jilu_2;
    public string biaobencaiji_5_image_2;
    public string biaobencaiji_5_daan_2;
    public string biaobencaiji_5_buzhou_3;
    public string biaobencaiji_5_jilu_3;
    public string biaobencaiji_5_image_3;
    public string biaobencaiji_5_daan_3;
    public string biaobencaiji_5_buzhou_4;
    public string biaobencaiji_5_jilu_4;
    public string biaobencaiji_5_image_4;
    public string biaobencaiji_5_daan_4;

    public string biaobencaiji_6_name;//实验6
    public string biaobencaiji_6_shijian;
    public string biaobencaiji_6_buzhou_1;
    public string biaobencaiji_6_jilu_1;
    public string biaobencaiji_6_image_1;
    public string biaobencaiji_6_daan_1;
    public string biaobencaiji_6_buzhou_2;
    public string biaobencaiji_6_jilu_2;
    public string biaobencaiji_6_image_2;
    public string biaobencaiji_6_daan_2;
    public string biaobencaiji_6_buzhou_3;
    public string biaobencaiji_6_jilu_3;
    public string biaobencaiji_6_image_3;
    public string biaobencaiji_6_daan_3;
    public string biaobencaiji_6_buzhou_4;
    public string biaobencaiji_6_jilu_4;
    public string biaobencaiji_6_image_4;
    public string biaobencaiji_6_daan_4;

    /// <summary>
    /// The biaobenzhizuo groups have no shijian or buzhou fields: after the name, each entry is a
    /// jilu, image and daan triple. Group 1 has five entries, groups 2 and 3 have three, group 4
    /// has thirteen.
    /// </summary>
    public string biaobenzhizuo_1_name;//制作1
    public string biaobenzhizuo_1_jilu_1;
    public string biaobenzhizuo_1_image_1;
    public string biaobenzhizuo_1_daan_1;
    public string biaobenzhizuo_1_jilu_2;
    public string biaobenzhizuo_1_image_2;
    public string biaobenzhizuo_1_daan_2;
    public string biaobenzhizuo_1_jilu_3;
    public string biaobenzhizuo_1_image_3;
    public string biaobenzhizuo_1_daan_3;
    public string biaobenzhizuo_1_jilu_4;
    public string biaobenzhizuo_1_image_4;
    public string biaobenzhizuo_1_daan_4;
    public string biaobenzhizuo_1_jilu_5;
    public string biaobenzhizuo_1_image_5;
    public string biaobenzhizuo_1_daan_5;

    public string biaobenzhizuo_2_name;//制作2
    public string biaobenzhizuo_2_jilu_1;
    public string biaobenzhizuo_2_image_1;
    public string biaobenzhizuo_2_daan_1;
    public string biaobenzhizuo_2_jilu_2;
    public string biaobenzhizuo_2_image_2;
    public string biaobenzhizuo_2_daan_2;
    public string biaobenzhizuo_2_jilu_3;
    public string biaobenzhizuo_2_image_3;
    public string biaobenzhizuo_2_daan_3;

    public string biaobenzhizuo_3_name;//制作3
    public string biaobenzhizuo_3_jilu_1;
    public string biaobenzhizuo_3_image_1;
    public string biaobenzhizuo_3_daan_1;
    public string biaobenzhizuo_3_jilu_2;
    public string biaobenzhizuo_3_image_2;
    public string biaobenzhizuo_3_daan_2;
    public string biaobenzhizuo_3_jilu_3;
    public string biaobenzhizuo_3_image_3;
    public string biaobenzhizuo_3_daan_3;

    public string biaobenzhizuo_4_name;//制作4
    public string biaobenzhizuo_4_jilu_1;
    public string biaobenzhizuo_4_image_1;
    public string biaobenzhizuo_4_daan_1;
    public string biaobenzhizuo_4_jilu_2;
    public string biaobenzhizuo_4_image_2;
    public string biaobenzhizuo_4_daan_2;
    public string biaobenzhizuo_4_jilu_3;
    public string biaobenzhizuo_4_image_3;
    public string biaobenzhizuo_4_daan_3;
    public string biaobenzhizuo_4_jilu_4;
    public string biaobenzhizuo_4_image_4;
    public string biaobenzhizuo_4_daan_4;
    public string biaobenzhizuo_4_jilu_5;
    public string biaobenzhizuo_4_image_5;
    public string biaobenzhizuo_4_daan_5;
    /// <summary>
    /// Entries 6 to 13 exist only in group 4.
    /// </summary>
    public string biaobenzhizuo_4_jilu_6;
    public string biaobenzhizuo_4_image_6;
    public string biaobenzhizuo_4_daan_6;
    public string biaobenzhizuo_4_jilu_7;
    public string biaobenzhizuo_4_image_7;
    public string biaobenzhizuo_4_daan_7;
    public string biaobenzhizuo_4_jilu_8;
    public string biaobenzhizuo_4_image_8;
    public string biaobenzhizuo_4_daan_8;
    public string biaobenzhizuo_4_jilu_9;
    public string biaobenzhizuo_4_image_9;
    public string biaobenzhizuo_4_daan_9;
    public string biaobenzhizuo_4_jilu_10;
    public string biaobenzhizuo_4_image_10;
    public string biaobenzhizuo_4_daan_10;
    public string biaobenzhizuo_4_jilu_11;
    public string biaobenzhizuo_4_image_11;
    public string biaobenzhizuo_4_daan_11;
    public string biaobenzhizuo_4_jilu_12;
    public string biaobenzhizuo_4_image_12;
    public string biaobenzhizuo_4_daan_12;
    public string biaobenzhizuo_4_jilu_13;
    public string biaobenzhizuo_4_image_13;
    public string biaobenzhizuo_4_daan_13;
    /// <summary>
    /// A single image outside the numbered groups, with no jilu or daan beside it.
    /// </summary>
    public string biaobenzhizuo_diechihua_image;

    /// <summary>
    /// The kunchongjiepou group keeps buzhou per step like biaobencaiji but has no shijian field;
    /// it has three steps.
    /// </summary>
    public string kunchongjiepou_1_name;
    public string kunchongjiepou_1_buzhou_1;
    public string kunchongjiepou_1_jilu_1;
    public string kunchongjiepou_1_image_1;
    public string kunchongjiepou_1_daan_1;
    public string kunchongjiepou_1_buzhou_2;
    public string kunchongjiepou_1_jilu_2;
    public string kunchongjiepou_1_image_2;
    public string kunchongjiepou_1_daan_2;
    public string kunchongjiepou_1_buzhou_3;
    public string kunchongjiepou_1_jilu_3;
    public string kunchongjiepou_1_image_3;
    public string kunchongjiepou_1_daan_3;
}
