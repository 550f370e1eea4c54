using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace YellowFrog
{
    /// <summary>
    /// A scrolling signal-strength chart. New segments are drawn at the left of a persistent trace
    /// layer that shifts right on each paint, while the grid, labels and watermark lines are
    /// redrawn every time.
    /// </summary>
    public class Temporal : System.Windows.Forms.UserControl
    {
        // Constants
        private const int num_pts = 200;                // Number of data record samples 
        private const int num_traces = 10;              // Number of traces allowed

        // Public variables and properties
        public int GridRangeY;                  // Pixels
        public int GridTop;                     // Y value of graticule top
        public int GridLeft;                    // X value of LHS of graticule
        public int GridRight;                   // X value of RHS of graticule
        public int GridHeight;                  // Pixels
        public Rectangle Leg;
        public uint DataRangeX;                 // must be same as GridRangeX
        public int DataBottom;
        public int DataTop = 50;
        public uint DataRight = num_pts;        //Should be same as DataRangeX
        public uint DataLeft = 0;               //Left most index 
        public uint GridRangeX = num_pts;       // Pixels
        public int GridBottom = 125;            //Bottom of graticule in pixels

        public string TopLegend = "Preamble RSSI";
        public string LeftLegend = "Preamble RSSI";
        public string RightLegend = "";
        public string BottomLegend = "Time (seconds)";

        // Private variables
        private int StartTrace;                 // First trace to show
        private Pen ThisPen;
        int ActiveTraces = 1;

        public int DataRangeY = 80;

        private int[][] rssi = new int[num_traces][];            // Power RSSI or preamble RSSI

        private string[] TraceMac = new string[num_traces];      // the client's mac is this trace's key
        private Pen[] TraceColor = new Pen[num_traces];          // client's trace color
        private SolidBrush[] TraceBrush = new SolidBrush[num_traces];
        private bool[] NewDataPt = new bool[num_traces];         // flag if there's a new measurement 

        private Font Font10 = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold, GraphicsUnit.Point);
        private Font Font12 = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold, GraphicsUnit.Point);  

        private Bitmap BaseBmp = new Bitmap(100, 100);
        private Bitmap DataBmp = new Bitmap(100, 100);  

        private SolidBrush BlackBrush = new SolidBrush(Color.Black);
        private SolidBrush WhiteBrush = new SolidBrush(Color.White);
        private SolidBrush BlueBrush = new SolidBrush(Color.Blue);
        private SolidBrush GrayBrush = new SolidBrush(Color.DarkGray);

        private StringFormat sf = new StringFormat();
        private RectangleF rf = new RectangleF(); 

        private Pen GridPen = new Pen(Color.DarkBlue, 2);
        private Pen WhitePen1 = new Pen(Color.White, 1);
        private Pen WhitePen3 = new Pen(Color.White, 3);
        private Pen WhiteDashPen = new Pen(Color.White, 1);
        private Pen BlueDashPen = new Pen(Color.Blue, 1);
        private Pen GridLinePen = new Pen(Color.Gray, 1);
        private Pen BlackPen5 = new Pen(Color.Black, 5);
        private Pen GrayPen1 = new Pen(Color.DarkGray, 1);
        private Pen GrayPen3 = new Pen(Color.DarkGray, 3);
        private Pen BrightWhite = new Pen(Color.White);

        private DateTime dt = DateTime.Now;

        public short HiWatermark = 50;
        public short LoWatermark;

        // Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        // ----------------------------------------------------
        //                    C O N S T R U C T O R
        // ----------------------------------------------------
        public Temporal(Control c, int traces, int trace_index)
        {
            InitializeComponent();

            Parent = c;

            // These are needed for mouse-to-graph conversion functions
            Leg.X = GridLeft;
            // These use the field defaults until the first resize recomputes them.
            Leg.Width = (int)GridRangeX;
            Leg.Y = 25 * Height / 40;
            Leg.Height = 14 * Height / 40;

            // Unsigned to allow vector arithmetic in NormalizeX
            DataRangeY = DataTop - DataBottom;
            // DataRangeX is set only here, so later changes to DataLeft or DataRight do not update
            // it.
            DataRangeX = DataRight - DataLeft;

            AllocateArray();
            InitializePoints();

            // Trace colors for up to 10 channels
            TraceColor[0] = new Pen(Color.Green);
            TraceColor[1] = new Pen(Color.Red);
            TraceColor[2] = new Pen(Color.PowderBlue);
            TraceColor[3] = new Pen(Color.Yellow);
            TraceColor[4] = new Pen(Color.Turquoise);
            TraceColor[5] = new Pen(Color.Tan);
            TraceColor[6] = new Pen(Color.White);
            TraceColor[7] = new Pen(Color.Brown);
            TraceColor[8] = new Pen(Color.Chartreuse);
            TraceColor[9] = new Pen(Color.Crimson);

            TraceBrush[0] = new SolidBrush(Color.Green);
            TraceBrush[1] = new SolidBrush(Color.Red);
            TraceBrush[2] = new SolidBrush(Color.PowderBlue);
            TraceBrush[3] = new SolidBrush(Color.Yellow);
            TraceBrush[4] = new SolidBrush(Color.Turquoise);
            TraceBrush[5] = new SolidBrush(Color.Tan);
            TraceBrush[6] = new SolidBrush(Color.White);
            TraceBrush[7] = new SolidBrush(Color.Brown);
            TraceBrush[8] = new SolidBrush(Color.Chartreuse);
            TraceBrush[9] = new SolidBrush(Color.Crimson);
    
            for(int i=0; i<num_traces; i++) {
                TraceMac[i] = "";	          // Enumerated to at most 'traces'
            }
            WhiteDashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            StartTrace = trace_index;
            Temporal_Resize(this, EventArgs.Empty);
        }

        // -------------------------------------------------
        //           PAINT
        // -------------------------------------------------
        private void Temporal_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

            e.Graphics.FillRectangle(Brushes.Gray,ClientRectangle);

            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // Overlays go on a fresh copy, so BaseBmp keeps only the grid and does not build up
            // from paint to paint.
            Bitmap bmp = new Bitmap(BaseBmp);
            Graphics g = Graphics.FromImage(bmp);            // Graphics obj associated with bmp
            Graphics DataGraphics = Graphics.FromImage(DataBmp);

            // T R A C E   O N E 
            // trace = index of the client
            // Prepare for single data trace starting at left end and shifting by one for each sample
            // DRAW Two last two data points
            long px1, px2; 
            short py1, py2; 
            int trace;

            // ActiveTraces is 1, so only StartTrace is drawn. StartTrace must stay within 0 to 9.
            for (trace = StartTrace; trace < StartTrace + ActiveTraces ; trace++)
            {
                px1 = NormalizeX(0) - GridLeft;
                px2 = NormalizeX(1) - GridLeft; 
                py1 = NormalizeY(rssi[trace][0]);
                py2 = NormalizeY(rssi[trace][1]); 

                // A value of -120 or below marks an empty sample. AllocateArray fills every slot
                // with -120, so nothing is drawn until a real sample arrives, and a line needs
                // both samples to be real.
                if (NewDataPt[trace] && rssi[trace][0] > -120)
                {
                    DataGraphics.FillEllipse(TraceBrush[trace], (float)px1 - 2, py1 - 2, 4, 4);

                    if (rssi[trace][1] > -120)
                    { 
                        DataGraphics.DrawLine(TraceColor[trace], (float)px1, py1, (float)px2, py2); 
                    }
                } 
            }

            // The most recent data point is at left. Screen one column at right end of data plot. 

            float w = NewDataPt[StartTrace] ? (float)(NormalizeX(1) - GridLeft) : 0;
            // The shift is drawn from a copy so the source is not the bitmap being written to.
            Bitmap d = new Bitmap(DataBmp);

            // Only a paint after a new sample shifts the stored trace right by w pixels, so the
            // scroll rate follows the sample rate. Columns pushed past the right edge are lost.
            DataGraphics.DrawImageUnscaled(d,(int)w,0, DataBmp.Width-(int)w, DataBmp.Height);  
            d.Dispose();

            // DeepPink is the color key that OverlayData makes transparent, so the vacated strip
            // shows the grid beneath until a new segment is drawn there.
            DataGraphics.FillRectangle(Brushes.DeepPink, new Rectangle(0, 0, (int)w, DataBmp.Height));
            InitializePoints();

            // GRAPHS OVERLAY

            OverlayData(g); 

            DataGraphics.Dispose();

            // C O P Y   B M P   T O   D I S P L A Y 

            e.Graphics.DrawImage(bmp, 0, 0);

            // W R I T E   T H E   T E X T 

            // top title
            e.Graphics.DrawString(TopLegend, Font12, WhiteBrush,
                new RectangleF(0, 0, Width, 2 * Height / 10), sf);

            // X-axis ticks
            long HashPx;
            RectangleF HashBox = new RectangleF(0, GridBottom, NormalizeX(10), this.Height/10);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            int age; 
            uint t;
            // With DataLeft 0 and DataRight 200, ticks fall at samples 10 to 190 and read -1 to
            // -19 seconds. Each label box starts five samples before its tick.
            for (t = DataLeft + 10; t < DataRight; t += 10)
            {
                HashPx = NormalizeX(t);
                HashBox.X = (float)NormalizeX(t - 5);
                // divide index by 10 items/sec
                age = -(int)(t / 10);
                e.Graphics.DrawString(age.ToString(), Font10, WhiteBrush, HashBox, sf);           
                e.Graphics.DrawLine(GrayPen1, (float)HashPx, GridTop + 2, (float)HashPx, GridBottom - 2);
            }
            Rectangle r = new Rectangle(0, Height, Height, Width/10);
            Draw.BoxRotatedText(e.Graphics, LeftLegend, 90, Font12, WhiteBrush, r);

            // x-axis title
            e.Graphics.DrawString(BottomLegend, Font12, WhiteBrush,
                new RectangleF(0, 8 * Height / 10, Width, 2 * Height / 10), sf);

            int HiWmkY, LoWmkY;
            HiWmkY = GetHiWatermarkY() + GridTop;
            LoWmkY = GetLoWatermarkY() + GridTop;
            e.Graphics.DrawLine(BlueDashPen, Width / 10, HiWmkY, 9 * Width / 10, HiWmkY);
            e.Graphics.DrawString("HIGH", Font12, BlueBrush,
                new RectangleF(9 * Width / 10, HiWmkY - Height/20, Width/10, Height/10), sf);

            e.Graphics.DrawLine(BlueDashPen, Width / 10, LoWmkY, 9 * Width / 10, LoWmkY);
            e.Graphics.DrawString("LOW", Font12, BlueBrush,
                new RectangleF(9 * Width / 10, LoWmkY - Height/20, Width/10, Height/10), sf);

            g.Dispose();
            bmp.Dispose();
        }
        // -------------------------- END PAINT --------------------

        private void OverlayData(Graphics g)
        {
            Color c1 = Color.DeepPink;
            Color c2 = Color.DeepPink;
            // Pixels that are exactly DeepPink are skipped when the trace layer is drawn, letting
            // the grid show through. A trace color equal to DeepPink would vanish.
            System.Drawing.Imaging.ImageAttributes imgAttrib = new System.Drawing.Imaging.ImageAttributes();
         
            imgAttrib.SetColorKey(c1, c2, System.Drawing.Imaging.ColorAdjustType.Default);

            // The whole trace layer is placed with its corner at the grid's top left.
            Rectangle destRect = new Rectangle(GridLeft, GridTop, (int)GridRangeX, GridHeight);
        
            g.DrawImage(DataBmp, destRect, 0, 0, GridRangeX, GridHeight, GraphicsUnit.Pixel, imgAttrib);
            imgAttrib.Dispose();
        }

        // ----------------------------------------------
        //                      R E S I Z E 
        // ----------------------------------------------
        private void Temporal_Resize(object sender, System.EventArgs e)
        {
            // The grid takes the middle 60% vertically and 80% horizontally. At 362x150 that gives
            // top 30, bottom 120, left 36 and right 325.
            GridTop = 2 * Height / 10;      
            GridBottom = 8 * Height / 10;   
            GridRangeY = GridTop - GridBottom;
            GridHeight = Math.Abs(GridTop - GridBottom);  
            GridLeft = Width / 10;
            GridRight = 9 * Width / 10;
            GridRangeX = (uint)(GridRight - GridLeft);

            // These are needed for mouse-to-graph conversion functions
            Leg.X = GridLeft;
            Leg.Width = (int)GridRangeX;
            Leg.Y = 25 * Height / 40;
            Leg.Height = 14 * Height / 40;

            InitializePoints(); 
            InitializeBaseBitmap(Width, Height);
            InitializeDataBitmap((int)GridRangeX, GridHeight); 
            Invalidate();
        }
        // ----------------------- END RESIZE ---------------------

        private void InitializeDataBitmap(int w, int h)
        {
            // A zero width or height, as when minimized, keeps the previous bitmap.
            if ((w <= 0) || (h <= 0))
                return;

            // A new bitmap drops all plotted history, so every resize starts the trace empty.
            DataBmp.Dispose();
            DataBmp = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(DataBmp);
            g.FillRectangle(Brushes.DeepPink, 0, 0, DataBmp.Width, DataBmp.Height); 
            g.Dispose();
        }

        // --------------------------------------------------
        //             INITIALIZE BASE BITMAP 
        // -------------------------------------------------
 
        private void InitializeBaseBitmap(int w, int h)
        {
            if ((w <= 0)||(h <= 0))
                return;

            BaseBmp.Dispose();
            BaseBmp = new Bitmap(w, h);
            // Until the constructor has created the trace pens, the base bitmap is left unpainted;
            // the constructor then paints it.
            if (TraceColor[0] == null)
                return;

            Graphics g = Graphics.FromImage(BaseBmp);

            // Set up for top line in white
            ThisPen = BrightWhite;
            
            g.FillRectangle(Brushes.DarkGoldenrod, ClientRectangle);

            // Left legend

            rf.X = 0;
            rf.Width = GridLeft;
            rf.Height = Height/20;
          
            sf.Alignment = StringAlignment.Center; 
            sf.LineAlignment = StringAlignment.Center; 

            // X-axis
            int y = 0; 
            // Ten lines from GridTop to GridBottom give nine equal bands. With GridHeight 90 they
            // fall every 10 pixels.
            for (int i = y; i < num_traces; i++)
            {
                y = GridTop + (i * GridHeight / 9);
                g.DrawLine(GridLinePen, GridLeft, y, GridRight, y);
            }
            g.DrawRectangle(WhitePen3, (float)GridLeft, (float)GridTop, (float)GridRangeX, (float)GridHeight);   
       
            g.Dispose();
        } 
        // ------------- END INITIALIZE BASE BITMAP 
 

        // ----------- ADD POINT -------------------
        public int SetPoint(int trace, short y)
        {
            // Only the two newest samples are kept; the older history exists only as pixels in
            // DataBmp. trace must be 0 to 9 or the index throws.
            rssi[trace][1] = rssi[trace][0];    // previous
            rssi[trace][0] = y;                 // latest
            NewDataPt[trace] = true;
            this.Invalidate();

            // Samples above -150 but not above -120 still move the watermarks, though Paint draws
            // nothing for them.
            if (y > -150)
            {
                UpdateWatermarks(y);  
            } 

            return 0; 
        }


        // ------------------ WATERMARKING ----------------
        //
        private void UpdateWatermarks(short rssi)
        {
            // Low Watermark mark
            if (rssi < LoWatermark)
            {
                // Clamped to the Y range. With DataBottom -100 and DataTop -20, a sample of -110
                // stores -100.
                LoWatermark = (short)(Math.Min(Math.Max(rssi, DataBottom), DataTop));
            }

            // High Watermark
            if (rssi > HiWatermark)
            {
                HiWatermark = (short)(Math.Min(Math.Max(rssi, DataBottom), DataTop));
            }
        }

        public void ClearWatermarks()
        {
            // Inverted on purpose, so the first in-range sample after clearing sets both marks.
            LoWatermark = (short)(DataTop); // DataTop is high value of negative y-axis   
            HiWatermark = (short)(DataBottom);
        }


        private short GetHiWatermarkY()
        {
            return NormalizeY(HiWatermark);
        }

        private short GetLoWatermarkY()
        {
             return NormalizeY(LoWatermark);
        }
        // -------------- END WATERMARKING -----------------

        // --------------- GET TRACE INDEX ---------------
        //
        private int GetTraceIndex(string s)
        {
            int i;
            for (i = 0; i < num_traces; i++)
            {
                // Returns the first matching slot, or -1 when none matches. s must not be null.
                if (s.CompareTo(TraceMac[i]) == 0)
                    return i;
            }
            return -1;        // No index found
        }

  
       // ----------------------- X-Y COORDINATE NORMALIZATION
       //                        AXIS NORMALIZATION

       // screen coordinate = (graph coordinate) - (graph origin)
 
        private long NormalizeX(uint x)
        {
            // All the arithmetic is uint, so x below DataLeft wraps, and a DataRangeX of zero
            // throws. Example: GridRangeX 289, DataLeft 0, DataRangeX 200 and x 10 give 289*10/200
            // = 14, plus GridLeft 36 gives 50.
            int px = (int)((GridRangeX * (x - DataLeft) / DataRangeX) + GridLeft);
            return (Math.Min(Math.Max(px, 0), GridLeft + (long)GridRangeX));
        }

        private short NormalizeY(int y)
        {
            // GridRangeY is negative, so larger values plot higher. The result is in the trace
            // layer's coordinates, 0 at the grid's top. Example: GridRangeY -90, DataTop 50,
            // DataRangeY 50 and y 25 give -90*-25/50 = 45. A DataRangeY of zero throws.
            short py = (short)(GridRangeY * (y - DataTop) / DataRangeY); 
            // The result is clamped to 0..GridHeight.
            return (short)(Math.Min(Math.Max((int)py, 0), GridHeight));
        }


        // --------------------------------------------------

        // Normalization is not required 
        // Allocate memory for RSSI from each device, all time-resolved data 

        private void AllocateArray()
        {
            // Initialize none to be active
            for (int j = 0; j < num_traces; j++)
            {
                rssi[j] = new int[num_pts];
                for (int i = 0; i < num_pts; i++)       // Discrete samples
                {
                    rssi[j][i] = -120;      // Initialize data RSSI values 
                }
            }
        }

        private void InitializePoints()
        {
            for (int trace = 0; trace < num_traces; trace++)
            {
                NewDataPt[trace] = false;            // New point not yet received
            }
        }

   
        private void timer1_Tick(object sender, System.EventArgs e)
        {

        }

        public event SlideEventHandler Slide;  

        /// <summary>
        /// Direction is +1 for a rightward swipe and -1 for a leftward one.
        /// </summary>
        public class SlideEventArgs : EventArgs
        {

            private int direction;

            public SlideEventArgs(int direction)
            {
                this.direction = direction;  
            }

            public int Direction
            {
                get { return direction; } 
            }
        }

        public delegate void SlideEventHandler(object sender, SlideEventArgs e);  


        protected virtual void OnSlide(SlideEventArgs e)
        {
            // Slide is null when no handler is attached.
            if (Slide != null)
            {
                Slide(this, e);  
            }
        }


        int x1, y1, x2, y2; 
        private void Temporal_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            x1 = e.X;
            y1 = e.Y; 
        }

        private void Temporal_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            x2 = e.X;
            y2 = e.Y;
            // A horizontal drag of more than 50 pixels raises Slide, +1 to the right and -1 to the
            // left. Shorter drags and vertical motion do nothing. The control does not change
            // StartTrace itself; the handler decides.
            if (x2 - x1 > 50)
            {
                OnSlide(new SlideEventArgs(1));
            }
            if (x2-x1 < -50)
            {
                OnSlide(new SlideEventArgs(-1)); 
            }
        }

        public void SetYRange(int top, int bottom)
        {
            DataTop = top;
            DataBottom = bottom;

            // top equal to bottom makes DataRangeY zero, which makes NormalizeY divide by zero.
            // The watermarks keep their old values.
            DataRangeY = DataTop - DataBottom;  
        }


        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 3000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // Temporal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.DoubleBuffered = true;
            this.Name = "Temporal";
            this.Size = new System.Drawing.Size(362, 150);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Temporal_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Temporal_MouseDown);
            this.Resize += new System.EventHandler(this.Temporal_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Temporal_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion
  
    }
}
