/*
 * Holds named views, each with a list of view items, in a shape that XmlSerializer can write and
 * read under the root element Viewlist. Viewlist owns the View list and offers lookup by name and
 * a count of views with a positive timer. Each View keeps its items plus a name, timer, background
 * image string and modified flag. A few internal static helpers join paths, create a directory or
 * pass text back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Security.AccessControl;

namespace torlaNia
{
#region Viewlist Datastructure

/// <summary>
/// XmlSerializer uses this attribute for the root element name, and public fields and read-write
/// properties below become child elements.
/// </summary>
[XmlRootAttribute("Viewlist")]
public class Viewlist
{
    // Stands for a string that the code hides.
    internal static string Ⴃ(object keyA, object keyB, int keyC, int keyD) => string.Empty;

    /// <summary>
    /// Calls ToString on both arguments and joins them with Path.Combine, so a null argument
    /// throws; the two char parameters are unused.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static string Ⴄ<T1, T2>(T1 path1, T2 path2, char keyA, char keyB) where T1: class where T2: class =>
        System.IO.Path.Combine(path1.ToString(), path2.ToString());

    // Stands for a hidden call on the text; the text comes back unchanged.
    [System.Security.SecuritySafeCritical]
    internal static string Ⴀ<T>(T text, int keyA, int keyB, int keyC, int keyD) where T: class =>
        text as string;

    /// <summary>
    /// XML stores these values by name, so renaming one stops existing files from reading back.
    /// </summary>
    public enum Itemtypes {Camera, PTZControl, IO, CameraMain};

    public List<View> Views;
    /// <summary>
    /// XmlSerializer needs this parameterless constructor, and creating Views here makes a new
    /// Viewlist start empty rather than null.
    /// </summary>
    public Viewlist()
    {                
        Views= new List<View>();             
    }
 
    /// <summary>
    /// Plain stored int that nothing checks against the Views count.
    /// </summary>
    public int LastactiveView 
    { 
        get{ return lastactiveView;} 
        set{ lastactiveView=value;} 
    } 

    private int lastactiveView;

    // method to query a view by name
    public int FindView(string name)
    {
        // Linear, case-sensitive ordinal search where the first match wins: names "A", "B", "A"
        // searched for "A" give 0, and no match gives -1.
        for (int i=0; i<Views.Count; i++)
            if (Views[i].Name == name)
                return i;
        return -1;
    }
 
    // returns the number of views with a timer set
    public int GetNumberofViewsWithTimer()
    {
        int viewsWithTimer=0;
        // Only strictly positive timers count, so timers 0, 5, -1 and 10 give 2.
        for (int i=0; i<Views.Count; i++)
            if (Views[i].Timer > 0)
                viewsWithTimer++;                
        return viewsWithTimer;
    }


    public class View
    {
        public List<ViewItem> ViewItems;
        private string name;
        private int timer;
        private string bg_image;
        private bool isModified;

        /// <summary>
        /// Starts with an empty item list so items can be added straight away.
        /// </summary>
        public View()
        {                
            ViewItems= new List<ViewItem>();             
        }

        public string Name 
        { 
            get{return name;} 
            set{name=value;} 
        } 
        
        public int Timer 
        { 
            get{return timer;} 
            set{timer=value;} 
        }

        public string Bg_image 
        { 
            get{return bg_image;} 
            set{bg_image=value;} 
        }

        public bool IsModified 
        {
            get{return isModified;}
            set{isModified=value;}
        }
    
        /// <summary>
        /// Orders views by Name through culture-sensitive String.Compare, which places a null name
        /// before any non-null one.
        /// </summary>
        public class DescendingComparer: IComparer<View>
        {
            public int Compare(View v1, View v2)
            {                
                // must return -1 if v1 < v2, or +1 if v1 > v2
                return System.String.Compare(v1.Name, v2.Name);
            }

            /// <summary>
            /// Creates the directory named by the argument's ToString, including missing parent
            /// folders; the char parameters are unused.
            /// </summary>
            [System.Security.SecuritySafeCritical]
            internal static void Ⴈ<T>(T directory, char keyA, char keyB) where T: class =>
                System.IO.Directory.CreateDirectory(directory.ToString());
        }
    
    }    
        

    public class ViewItem
    {   
        // Stands for a hidden call on the text; the text comes back unchanged.
        [System.Security.SecuritySafeCritical]
        internal static T Ⴓ<T>(T text, char keyA, int keyB) => text;

        private Itemtypes itemtype;
        private string domain;
        private string camera;
        private int left;
        private int top;
        private int width;
        private int height;
        /// <summary>
        /// Stays 0 unless set, including for items read from XML that lack this element.
        /// </summary>
        private int stretchmode=0;
        
        /// <summary>
        /// These doubles are stored apart from the integer Left, Top, Width and Height, and no code
        /// here derives one set from the other.
        /// </summary>
        private double rwidth;
        private double rheight;
        private double rtop;
        private double rleft;

        public ViewItem()
        {                
        }
        
        public Itemtypes Itemtype 
        { 
            get{return itemtype;} 
            set{itemtype=value;} 
        } 

        public string Domain 
        { 
            get{return domain;} 
            set{domain=value;} 
        } 
        
        public string Camera 
        { 
            get{return camera;} 
            set{camera=value;} 
        } 

        public int Left 
        { 
            get{return left;} 
            set{left=value;} 
        } 

        public int Top 
        { 
            get{return top;} 
            set{top=value;} 
        } 

        public int Width 
        { 
            get{return width;} 
            set{width=value;} 
        } 
        public int Height 
        { 
            get{return height;} 
            set{height=value;} 
        } 
        public int Stretchmode 
        { 
            get{return stretchmode;} 
            set{stretchmode=value;} 
        } 
        public double rWidth 
        { 
            get{return rwidth;} 
            set{rwidth=value;} 
        } 
        public double rHeight 
        { 
            get{return rheight;} 
            set{rheight=value;} 
        } 
        public double rTop 
        { 
            get{return rtop;} 
            set{rtop=value;} 
        } 
        public double rLeft 
        { 
            get{return rleft;} 
            set{rleft=value;} 
        }              
    }
    #endregion
}
}
