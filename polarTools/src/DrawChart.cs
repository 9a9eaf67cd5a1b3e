/*
 * Draws charts onto a GDI+ Graphics surface: a log-frequency plot of level and phase with grid,
 * labels and legend, and a polar "bubble" view drawn as a 3D mesh, a filled surface or a single
 * slice, with grid, colored axes, color scale and source dots. Each point arrives as a Point3, is
 * multiplied by caller-supplied Matrix3 scale, translate or view matrices, and is then mapped to
 * pixels by setOrigin4FreqGraph, setOrigin2Center or setOrigin2CenterLeft. Public fields carry
 * both styling and shared axis state: the caller must set the Y1, Y2, X ranges, ticks and offsets
 * before AddFreqGraph, and drawing itself overwrites XTick, and XMax, XMin and XTick for flag 3.
 * An int flag picks the polar layout: 1 gives axes with no grid, 2 the 3D view in the left square,
 * 3 the flat polar view centered in the rectangle. Polar radii are normalized so that radius r
 * stands for MinGraph*(1-r) dB.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;  // for GraphicsState, DashStyle

namespace polarTools
{
    public class DrawChart
    {

        /// <summary>
        /// Mesh and Surface draw every cell of the series grid, while the three slices draw one
        /// closed outline. Source has no case in AddPolarGraph's switch, so for it only the color
        /// legend and title are drawn there.
        /// </summary>
        public enum ChartTypeEnum
        {
            Mesh = 0,
            Surface,
            Source,
            XSlice,
            YSlice,
            ZSlice
        };


        //Variables

        public string mainTitle = "Sound Bubble";
        public LineStyle AxisStyle = new LineStyle();
        public LineStyle GridStyle = new LineStyle();
        public Font LabelFont = new Font("Lucida Console", 8);
        public System.Drawing.Color LabelColor = System.Drawing.Color.Black;
        public Font TitleFont = new Font("Lucida Console", 8);
        public System.Drawing.Color TitleColor = System.Drawing.Color.Black;
        public Font TickFont = new Font("Lucida Console", 8);
        public System.Drawing.Color TickColor = System.Drawing.Color.Black;
        public Font LogoFont = new Font("Lucida Console", 9);
        public System.Drawing.Color LogoColor = System.Drawing.Color.DarkGray;
        public Font legendFont = new Font("Lucida Console", 9);
        public System.Drawing.Color legendColor = System.Drawing.Color.Black;

        public float SourceSize = 4.0f;
        public System.Drawing.Color SourceColor = Color.Black;

        public float Elevation = 35.0f;  // initial Elevation in deg
        /// <summary>
        /// Azimuth is read by draw3DPolarMesh, where a value in [-180, 0) reverses the order in
        /// which rows of cells are drawn.
        /// </summary>
        public float Azimuth = 45.0f;	// initial Azimuth in deg

        /// <summary>
        /// Level range in dB. zmax = max(1, 1 - MaxGraph/MinGraph): with -80 and 0 it is 1, and
        /// with -80 and 10 it is 1.125. A normalized radius r is labelled MinGraph*(1-r), so r 0
        /// reads -80 and r 1 reads 0. MinGraph is used as a divisor.
        /// </summary>
        public float MinGraph = -80.0f;
        public float MaxGraph = 0.0f;

        /// <summary>
        /// showMag draws row 0 of each series with mTrans1 and mScale1. showPhs draws row 1 when
        /// phsWrapped is true, otherwise row 2, with mTrans2 and mScale2 and a dashed pen.
        /// </summary>
        public bool showMag = true;
        public bool showPhs = false;
        public bool phsWrapped = true;

        /// <summary>
        /// AddColor picks a row of this table and reads columns 1 to 3 as red, green and blue;
        /// column 0 is not read here.
        /// </summary>
        public int[,] cMap = new colorMap().Jet(); //color map

        /// <summary>
        /// Turns off both the color scale bar and the per-cell coloring of the mesh; surface cells
        /// are colored either way.
        /// </summary>
        public bool IsColorLegend = true;

        //---------------------

        public float Y1Max;
        /// <summary>
        /// The level axis gets 11 lines at Y1Min + i*Y1Tick for i 0..10, so Y1Min -80 with Y1Tick 8
        /// ends at 0. Y2 works the same way for phase.
        /// </summary>
        public float Y1Min;
        public float Y1Tick;
        public float Y2Max;
        public float Y2Min;
        public float Y2Tick;
        /// <summary>
        /// Margins of the frequency plot: its origin sits XOffset/2 from the left edge and YOffset
        /// above the bottom.
        /// </summary>
        public float XOffset;
        public float YOffset;
        /// <summary>
        /// Frequencies in Hz for the frequency plot. Log10 is taken of them, so they must be
        /// positive there. drawGrids with flag 3 reuses these fields as normalized polar radii.
        /// </summary>
        public float XMax;
        public float XMin;
        public float XTick;

        public ChartTypeEnum chartType;

        //-------------------------------------------------------------------
        // PUBLIC METHODS
		//

        public void AddFreqGraph(Graphics ggg, DataCollection dcl, Rectangle rect, Matrix3 mScale1, Matrix3 mScale2, Matrix3 mTrans1, Matrix3 mTrans2)
        {

            // Draws the visible series first and then paints the margins white, so curve segments
            // outside the plot area are covered. After that come the grid, the frequency and level
            // labels, both rotated titles, the logo and the legend, all on top of the curves.
            Pen pen;
            DataSeries ds;
            for (int i = 0; i < dcl.DataSeriesList.Count; i++)
            {
                if (((DataSeries)dcl.DataSeriesList[i]).seriesIsVisible)
                {
                    ds = (DataSeries)dcl.DataSeriesList[i];

                    pen = new Pen(ds.seriesLineStyle.lineColor, ds.seriesLineStyle.lineThickness);
                    pen.DashStyle = ds.seriesLineStyle.lineDashStyle;

                    // Sized from the series' column count and reused for the phase curve of the
                    // same series.
                    PointF[] ptDrw = new PointF[ds.seriesPointArray.GetLength(1)];

                    if (showMag)
                    {
                        for (int j = 0; j < ptDrw.Length; j++)
                        {
                            // Grid lines below pass log10(frequency) as X through the same
                            // matrices, so series X values line up with them only when given in
                            // the same log10 units.
                            ptDrw[j] = setOrigin4FreqGraph(ds.seriesPointArray[0, j] * mTrans1 * mScale1, rect);
                        }
                        ggg.DrawLines(pen, ptDrw);
                    }

                    if (showPhs)
                    {
                        // Setting DashPattern makes the pen dashed in an 8-on, 5-off pattern, so
                        // phase curves are told apart from the solid or styled level curves.
                        float[] patternArray = new float[] { 8, 5, 8, 5 };
                        pen.DashPattern = patternArray;
                        for (int j = 0; j < ds.seriesPointArray.GetLength(1); j++)
                        {
                            if (phsWrapped == true)
                            {
                                ptDrw[j] = setOrigin4FreqGraph(ds.seriesPointArray[1, j] * mTrans2 * mScale2, rect);
                            }
                            else
                            {
                                ptDrw[j] = setOrigin4FreqGraph(ds.seriesPointArray[2, j] * mTrans2 * mScale2, rect);
                            }
                        }
                        ggg.DrawLines(pen, ptDrw);
                    }
                    pen.Dispose();
                }
            }


            // The masks are a strip XOffset/2 wide on the left, YOffset tall at top and bottom,
            // and XOffset wide on the right.
            pen = new Pen(GridStyle.lineColor, GridStyle.lineThickness);
            SolidBrush sb = new SolidBrush(LabelColor);
            Point3[] pt3 = new Point3[2];
            PointF[] pt = new PointF[2];
            ///////////
            ggg.FillRectangle(Brushes.White, 0, 0, XOffset / 2, rect.Height);
            ggg.FillRectangle(Brushes.White, 0, 0, rect.Width, YOffset);
            ggg.FillRectangle(Brushes.White, rect.Width - XOffset, 0, XOffset, rect.Height);
            ggg.FillRectangle(Brushes.White, 0, rect.Height - YOffset, rect.Width, YOffset);
            /////////

            // horizontal lines
            for (int i = 0; i < 11; i++)
            {
                // Example with Y1Min -80 and Y1Tick 8: q runs -80, -72, ..., 0, each drawn across
                // the whole plot from XMin to XMax.
                float q = Y1Min + Y1Tick * i;
                pt3[0] = new Point3((float)Math.Log10(XMin), q, 0, 1);
                pt3[1] = new Point3((float)Math.Log10(XMax), q, 0, 1);
                pt[0] = setOrigin4FreqGraph(pt3[0] * mTrans1 * mScale1, rect);
                pt[1] = setOrigin4FreqGraph(pt3[1] * mTrans1 * mScale1, rect);
                ggg.DrawLine(pen, pt[0], pt[1]);

            }
            // Vertical Linear lines
            for (float i = XMin; i <= XMax; i += XTick)
            {
                // XTick is set inside the body before the step is added, so the value held on
                // entry never sets the spacing here. With XMin 20 the lines fall at 20, 30, ...,
                // 100, 200, ..., 1000, 2000 and onward, up to XMax.
                pt3[0] = new Point3((float)Math.Log10(i), Y1Min, 0, 1);
                pt3[1] = new Point3((float)Math.Log10(i), Y1Max, 0, 1);
                pt[0] = setOrigin4FreqGraph(pt3[0] * mTrans1 * mScale1, rect);
                pt[1] = setOrigin4FreqGraph(pt3[1] * mTrans1 * mScale1, rect);
                ggg.DrawLine(pen, pt[0], pt[1]);
                // XTick is overwritten here and the change persists after this method. The step
                // grows per decade (10 below 100, 100 up to 1000, then 1000), so lines fall on
                // 1-2-...-9 multiples. The field keeps the last step set on the way out.
                if (i < 100) XTick = 10;
                else if (i >= 100 && i < 1000) XTick = 100;
                else if (i >= 1000) XTick = 1000;
            }
            // Verical Log lines

            pt3 = new Point3[2];
            pt = new PointF[2];
                SizeF L;
                // Only the listed values that lie inside [XMin, XMax] are redrawn in dark gray and
                // labelled in kHz: 500 becomes "0.5" and 2000 becomes "2". Each label is centered
                // under its line, 10 px below the plot.
                float[] labelFreqs = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                string str;
                for (int i = 0; i < labelFreqs.Length; i++)
                {
                    if ((labelFreqs[i] >= XMin) && (labelFreqs[i] <= XMax))
                    {
                        pt3[0] = new Point3((float)Math.Log10(labelFreqs[i]), Y1Min, 0, 1);
                        pt3[1] = new Point3((float)Math.Log10(labelFreqs[i]), Y1Max, 0, 1);
                        pt[0] = setOrigin4FreqGraph(pt3[0] * mTrans1 * mScale1, rect);
                        pt[1] = setOrigin4FreqGraph(pt3[1] * mTrans1 * mScale1, rect);
                        str = (labelFreqs[i] / 1000).ToString();
                        L = ggg.MeasureString(str, LabelFont);
                        ggg.DrawLine(Pens.DarkGray, pt[0], pt[1]);
                        ggg.DrawString(str, LabelFont, sb,
                            pt[0].X - L.Width / 2, rect.Height - YOffset + 10);
                    }

                }
                //Xlabel
                str = "Frequency (kHz)";
                L = ggg.MeasureString(str, LabelFont);
                // Centered over the width left after the XOffset/2 margin, 10 px above the bottom
                // edge.
                ggg.DrawString(str, LabelFont, sb,
                    (rect.Width - L.Width - XOffset / 2) / 2, rect.Height - L.Height - 10);
            

            //Y1 labels
            for (int i = 0; i < 11; i++)
            {
                
                // Only the Y of the mapped point is used. The text is right-aligned against the
                // left margin edge at XOffset/2; for example -80 prints as " -80.0".
                float q = Y1Min + Y1Tick * i;
                pt3[0] = new Point3(0, q, 0, 1);
                pt[0] = setOrigin4FreqGraph(pt3[0] * mTrans1 * mScale1, rect);
                str = q.ToString("0.0").PadLeft(6);  // change prec as needed
                L = ggg.MeasureString(str, LabelFont);
                ggg.DrawString(str, LabelFont, sb, XOffset/2 - L.Width,
                    pt[0].Y - L.Height / 2);
                
            }
            //Y1 title
            str = "Level (dB)";
            L = ggg.MeasureString(str, LabelFont);
            // Rotating by 270 makes the text read bottom to top. The translation puts its start at
            // (Height + text length)/2, so the rotated string is centered vertically. Restore is
            // needed so later drawing is not rotated.
            GraphicsState s1 = ggg.Save();
            ggg.TranslateTransform(XOffset / 8, (rect.Height + L.Width) / 2);
            ggg.RotateTransform(270);
            ggg.DrawString(str, LabelFont, sb,
                0f, 0f);
            ggg.Restore(s1);


            //Y2 labels
            for (int i = 0; i < 11; i++)
            {
                
                float q = Y2Min + Y2Tick * i;
                pt3[0] = new Point3(0, q, 0, 1);
                // Uses the phase matrices so each label sits level with the phase curve values it
                // names. Labels start at the left edge of the right margin.
                pt[0] = setOrigin4FreqGraph(pt3[0] * mTrans2 * mScale2, rect);
                str = q.ToString("0").PadLeft(5);  // change prec as needed
                L = ggg.MeasureString(str, LabelFont);
                ggg.DrawString(str, LabelFont,
                    sb,
                    rect.Width - XOffset, pt[0].Y - L.Height / 2);
                
            }
            //Y2 title
            str = "Phase (deg)";
            L = ggg.MeasureString(str, LabelFont);
            // Same frame as the level title. After a 270° rotation the local Y axis points right
            // on screen, so the Y offset pushes this title past the phase labels into the right
            // margin.
            s1 = ggg.Save();
            ggg.TranslateTransform(XOffset / 8, (rect.Height + L.Width) / 2);
            ggg.RotateTransform(270);
            ggg.DrawString(str, LabelFont, sb,
                0f, rect.Width - XOffset + L.Height + 22);
            ggg.Restore(s1);


            //Logo
            L = ggg.MeasureString(mainTitle, LogoFont);
            // The same brush is reused with the logo color for mainTitle in the bottom-right
            // corner.
            sb.Color = LogoColor;
            ggg.DrawString(mainTitle, LogoFont, sb,
                rect.Width - L.Width, rect.Height - L.Height);
            drawLegend(ggg, dcl, rect);
            pen.Dispose();
            sb.Dispose();
       }

        /// <summary>
        /// The height is 19 px for each visible series; the width is the widest name among all
        /// series, visible or not, plus 50. The box is centered vertically at x = Width - XOffset/2
        /// + 40. legendRect only places the rows; no frame is drawn.
        /// </summary>
        private void drawLegend(Graphics ggg, DataCollection dcl, Rectangle rect)
        {
            // Returning here keeps labels[0] below from indexing an empty array.
            if (dcl.DataSeriesList.Count < 1) return;
            string[] labels = new string[dcl.DataSeriesList.Count];
            int i1 = 0;
            int k = 0;

            foreach (DataSeries ds in dcl.DataSeriesList)
            {
                labels[i1] = ds.seriesName;
                i1++;
                if (ds.seriesIsVisible) k++;
            }

            float x, y, r, d, h, w, space, tab;
            SizeF sf = ggg.MeasureString(labels[0], legendFont);
            w = sf.Width;
            
            for (int i = 0; i < labels.Length; i++)
            {
                sf = ggg.MeasureString(labels[i], legendFont);
                w = Math.Max(w, sf.Width);
            }
            w = w + 50;

            r = w / 2;
            h = 19 * k;
            d = h / 2;

            x = rect.Width - XOffset / 2+40;
            y = rect.Height / 2;
            

            space = 8;
            tab = space / 2;

            
            float tt = 10; //width of the sample line

            Pen pen = new Pen(this.legendColor);
            SolidBrush sb = new SolidBrush(this.legendColor);

            Rectangle legendRect = new Rectangle((int)x - (int)r, (int)y - (int)d, (int)(2 * r), (int)(2 * d));

            int q;
            q = 1;
            foreach (DataSeries ds in dcl.DataSeriesList)
            {
                if (ds.seriesIsVisible)
                {
                    // The label X is based on legendRect.X, so it sits one sample line width plus
                    // two spaces right of the box edge.
                    float labelX = legendRect.X + space * 2 + tt;
                    // Rows step 20 px apart: with space 8 and tab 4, q 1 gives Y + 12, q 2 gives Y
                    // + 32 and q 3 gives Y + 52. The name is drawn 8 px higher so it lines up with
                    // its sample line.
                    float rowY = legendRect.Y + q * space + (2 * q - 1) * tab;

                    {
                        pen.Dispose();
                        // A new pen is made for each row, one pixel thicker than the series line
                        // so the short sample shows its color.
                        pen = new Pen(ds.seriesLineStyle.lineColor, ds.seriesLineStyle.lineThickness + 1);
                        pen.DashStyle = ds.seriesLineStyle.lineDashStyle;

                        PointF pl = new PointF(legendRect.X + space, rowY);
                        PointF pll = new PointF(legendRect.X + space + tt, rowY);
                        ggg.DrawLine(pen, pl, pll);
                        StringFormat sl = new StringFormat();
                        sl.Alignment = StringAlignment.Near;
                        ggg.DrawString(ds.seriesName, legendFont, sb,
                            new PointF(labelX, rowY-8.0f), sl);
                        sl.Dispose();

                    }
                    q++;
                }
            }
            pen.Dispose();
            sb.Dispose();
        }


        /// <summary>
        /// Grids are drawn before the axes, so the axes lie on top.
        /// </summary>
        public void AddChartBasics(Graphics ggg, int flag, Matrix3 mAE, Matrix3 mScale2, Rectangle rect)
        {
            drawGrids(ggg, flag, mAE, mScale2, rect);
            drawLogo(ggg, flag, rect);
            drawAxes(ggg, flag, mAE, mScale2, rect);
        }

            /// <summary>
            /// Shifts right by XOffset/2 and flips Y upward from the bottom margin. Example: with
            /// Height 400 and YOffset 40, Y 0 maps to pixel row 360.
            /// </summary>
            private PointF setOrigin4FreqGraph(Point3 pt, Rectangle rect)
            {

                float x = pt.X + XOffset / 2;
                float y = rect.Height - pt.Y - YOffset;
                return new PointF(x, y);

            }


            /// <summary>
            /// Flag 1 draws no grid. Flag 2 draws 10° spherical grid lines through mScale2 and mAE.
            /// Flag 3 draws flat rings with level labels and rewrites XMax, XMin and XTick.
            /// </summary>
            private void drawGrids(Graphics ggg, int flag, Matrix3 mAE, Matrix3 mScale2, Rectangle polarRect)
            {
                if (flag == 1) return;

                Pen pen = new Pen(GridStyle.lineColor, GridStyle.lineThickness);
                pen.DashStyle = GridStyle.lineDashStyle;
                Pen penB = new Pen(GridStyle.lineColor, GridStyle.lineThickness);
                penB.DashStyle = DashStyle.Solid;

                Point3[] pt3;
                PointF[] pt;

                if (flag == 2)
                {
                    Matrix3 mat = new Matrix3();
                    int j = 10;  // theta interval=j; theta=j*i
                    // 360/10 + 1 gives 37 points, so each line ends where it began and closes. The
                    // outer loops run i 0..18.
                    int k = 360 / j + 1;
                    pt3 = new Point3[k];
                    pt = new PointF[k];
		            
                    for (int i = 0; i <= (k - 1) / 2; i++)
                    {
                        for (int n = 0; n < k; n++)
                        {
                            pt3[n] = mat.Spherical(1.0F, i * j, n * j);
                            pt3[n] = pt3[n] * mScale2 * mAE;
                            pt[n] = setOrigin2CenterLeft(pt3[n], polarRect);
                        }
                        // Lines for i 0 and 9 ((k-1)/4) are drawn solid; the others use the grid
                        // dash style. The second loop swaps which Spherical argument is fixed and
                        // which is swept.
                        if (i == 0 || i == (k - 1) / 4) ggg.DrawLines(penB, pt);
                        else ggg.DrawLines(pen, pt);
                    }
                    for (int i = 0; i <= (k - 1) / 2; i++)
                    {
                        for (int p = 0; p < k; p++)
                        {
                            pt3[p] = mat.Spherical(1.0f, p * j, i * j);
                            pt3[p] = pt3[p] * mScale2 * mAE;
                            pt[p] = setOrigin2CenterLeft(pt3[p], polarRect);
                        }
                        ggg.DrawLines(pen, pt);
                    }
                }

                //------
                if (flag == 3)
                {
                    // With -80 and 0 dB, XMax is 1 and XTick 0.25, giving rings at 0.25, 0.5, 0.75
                    // and 1.
                    this.XMax = Math.Max(1.0f, 1.0f - MaxGraph / MinGraph);
                    
                    XMin = 0;
                    XTick = XMax / 4;

                    pt3 = new Point3[37];
                    pt = new PointF[37];

                    for (float r = XMin + XTick; r <= XMax; r += XTick)
                    {
                        for (int i = 0; i < pt3.Length; i++)
                        {
                            pt3[i] = new Point3(r * (float)Math.Cos(i * 10 * Math.PI / 180),
                                r * (float)Math.Sin(i * 10 * Math.PI / 180), 0, 1);
                        }

                        for (int i = 0; i < pt3.Length; i++)
                        {
                            if (flag == 2)
                            {
                                pt3[i] = pt3[i] * mScale2 * mAE;
                                pt[i] = setOrigin2CenterLeft(pt3[i], polarRect);
                            }
                            else if (flag == 3)
                            {
                                pt3[i] = pt3[i] * mScale2;
                                pt[i] = setOrigin2Center(pt3[i].X, pt3[i].Y, polarRect);
                            }
                        }
                        ggg.DrawLines(pen, pt);
                    }

                    for (int i = 0; i < pt3.Length; i++)
                    {
                        pt3[i] = new Point3((float)(Math.Cos(i * 10 * Math.PI / 180)),
                            (float)(Math.Sin(i * 10 * Math.PI / 180)), 0, 1);
                    }

                    for (int i = 0; i < pt3.Length; i++)
                    {
                        pt3[i] = pt3[i] * mScale2;
                        pt[i] = setOrigin2Center(pt3[i].X, pt3[i].Y, polarRect);
                    }
                    // The unit circle, r 1, is drawn again with the solid pen as the outer frame.
                    ggg.DrawLines(penB, pt);

                    for (float r = XMin; r <= this.XMax; r += this.XTick)
                    {
                        Point3 labelPt = new Point3(r, 0, 0, 1);
                        labelPt *= mScale2;
                        // Each ring is labelled on the +X axis with the level it stands for: r 0,
                        // 0.25, ..., 1 reads -80, -60, -40, -20, 0.
                        string str = (MinGraph * (1 - r)).ToString("0");
                        ggg.DrawString(str, TickFont, new SolidBrush(TickColor), setOrigin2Center(labelPt.X, labelPt.Y, polarRect));
                    }
                }
                pen.Dispose();
                penB.Dispose();
            }


            private void drawLogo(Graphics ggg, int flag, Rectangle rect)
            {
                // Draws mainTitle in the bottom-right corner using a temporary copy of LogoFont,
                // which is disposed afterwards.
                Font f = new Font(LogoFont.FontFamily, LogoFont.Size);
                SizeF strSize = ggg.MeasureString(mainTitle, f);
                SolidBrush sb = new SolidBrush(LogoColor);
                ggg.DrawString(mainTitle, f, sb, rect.Width - strSize.Width,
                    rect.Height - strSize.Height);
                f.Dispose();
                sb.Dispose();
            }
            private void drawAxes(Graphics ggg, int flag, Matrix3 mAE, Matrix3 mScale2, Rectangle rect)
            {
                Point3[] axes = new Point3[7];  // coordinates of axes
                PointF[] ptAxes = new PointF[7];
                float d;
                // 1.15 reaches just past the unit grid once mScale2 is applied. For flag 1 only
                // mAE is applied, so the axes are 1000 units long in each direction.
                if (flag == 2 || flag == 3) d = 1.15f;
                else d = 1000;
                axes[0] = new Point3(0, 0, 0, 1);
                axes[1] = new Point3(d, 0, 0, 1);
                axes[2] = new Point3(0, d, 0, 1);
                axes[3] = new Point3(0, 0, d, 1);
                axes[4] = new Point3(-d, 0, 0, 1);
                axes[5] = new Point3(0, -d, 0, 1);
                axes[6] = new Point3(0, 0, -d, 1);

                for (int i = 0; i < axes.Length; i++)
                {
                    if (flag == 1)
                    {
                        axes[i] = axes[i] * mAE;
                        ptAxes[i] = setOrigin2Center(axes[i].X, axes[i].Y, rect);
                    }
                    else if (flag == 2)
                    {
                        axes[i] = axes[i] * mScale2 * mAE;
                        ptAxes[i] = setOrigin2CenterLeft(axes[i], rect);
                    }
                    else if (flag == 3)
                    {
                        axes[i] = axes[i] * mScale2 * mAE;
                        ptAxes[i] = setOrigin2Center(axes[i].X, axes[i].Y, rect);
                    }
                }

                Pen pen = new Pen(AxisStyle.lineColor, AxisStyle.lineThickness);

                for (int i = 1; i < axes.Length; i++)
                {
                    // X is red, Y green and Z blue at alpha 150. Positive halves use the axis dash
                    // style; negative halves are dotted.
                    if (i == 1 || i == 4) pen.Color = Color.FromArgb(150, Color.Red);
                    else if (i == 2 || i == 5) pen.Color = Color.FromArgb(150, Color.Green);
                    else if (i == 3 || i == 6) pen.Color = Color.FromArgb(150, Color.Blue);

                    if (i == 1 || i == 2 || i == 3) pen.DashStyle = AxisStyle.lineDashStyle;
                    else pen.DashStyle = DashStyle.Dot;
                    ggg.DrawLine(pen, ptAxes[0].X, ptAxes[0].Y, ptAxes[i].X, ptAxes[i].Y);
                }
                pen.Dispose();
            }

		//----------
        public void AddPolarGraph(Graphics ggg, int flag, DataCollection dcl, Matrix3 mAE, Matrix3 mScale2, Rectangle polarRect)
        {

            // Only the first visible series is plotted. The color legend and title still follow
            // whenever such a series exists.
            if (dcl == null || dcl.DataSeriesList.Count < 1) return;
            DataSeries ds = null;
            for (int i = 0; i < dcl.DataSeriesList.Count; i++)
            {
                if (((DataSeries)dcl.DataSeriesList[i]).seriesIsVisible)
                {
                    ds = (DataSeries)dcl.DataSeriesList[i];
                    break;
                }
            }

            if (ds == null) return;
            switch (this.chartType)
            {
                case DrawChart.ChartTypeEnum.Mesh:
                    draw3DPolarMesh(ggg, ds, mAE, mScale2, polarRect);
                    break;
                case DrawChart.ChartTypeEnum.Surface:
                    draw3DPolarSurface(ggg, ds, mAE, mScale2, polarRect);
                    break;
                case DrawChart.ChartTypeEnum.XSlice:
                case DrawChart.ChartTypeEnum.YSlice:
                case DrawChart.ChartTypeEnum.ZSlice:
                    draw2DPolar(ggg, ds, mAE, mScale2, polarRect);
                    break;
            }
            drawColorLegend(ggg, ds, polarRect);
            drawDataTitle(ggg, ds, flag, polarRect);

        }



        private void draw2DPolar(Graphics ggg, DataSeries ds, Matrix3 mAE, Matrix3 mScale2, Rectangle polarRect)
        {
            // This assignment changes the series' own style, so the thickness of 2 stays on the
            // series after the call.
            ds.seriesLineStyle.lineThickness = 2;
            Pen pen = new Pen(ds.seriesLineStyle.lineColor, ds.seriesLineStyle.lineThickness);
            pen.DashStyle = ds.seriesLineStyle.lineDashStyle;

            Point3[,] pt3 = ds.seriesPointArray;
            PointF[] pt = new PointF[pt3.GetLength(1)];
            Point3 pS;
            int i, j;
            // The outline uses column 0 over all rows, then column C/2 back over rows R-2 down to
            // 1, which makes 2R-2 points. With R 19 and C 36 that is 36, exactly the length of pt.
            if (this.chartType == DrawChart.ChartTypeEnum.ZSlice)
            {
                pen.Color = Color.FromArgb(150, Color.Blue);
                i = 0;
                for (j = 0; j < pt3.GetLength(0); j++)
                {
                    pS = pt3[j, i] * mScale2 * mAE;
                    pt[j] = setOrigin2Center(pS.X, pS.Y, polarRect);
                }
                i = pt3.GetLength(1) / 2;
                for (j = 1; j < pt3.GetLength(0) - 1; j++)
                {
                    pS = pt3[pt3.GetLength(0) - 1 - j, i] * mScale2 * mAE;
                    pt[pt3.GetLength(0) + j - 1] = setOrigin2Center(pS.X, pS.Y, polarRect);
                }
                ggg.DrawPolygon(pen, pt);
            }
            else if (this.chartType == DrawChart.ChartTypeEnum.XSlice)
            {
                pen.Color = Color.FromArgb(150, Color.Red);
                // Columns C/4 and C/4*3 give the X slice; with C 36 these are 9 and 27.
                i = pt3.GetLength(1) / 4;
                for (j = 0; j < pt3.GetLength(0); j++)
                {
                    pS = pt3[j, i] * mScale2 * mAE;
                    pt[j] = setOrigin2Center(pS.X, pS.Y, polarRect);
                }
                i = pt3.GetLength(1) / 4 * 3;
                // As for ZSlice, the reversed half skips both end rows, which the first half
                // already holds.
                for (j = 1; j < pt3.GetLength(0) - 1; j++)
                {
                    pS = pt3[pt3.GetLength(0) - 1 - j, i] * mScale2 * mAE;
                    pt[pt3.GetLength(0) + j - 1] = setOrigin2Center(pS.X, pS.Y, polarRect);
                }
                ggg.DrawPolygon(pen, pt);
            }
            else if (chartType == DrawChart.ChartTypeEnum.YSlice)
            {
                pen.Color = Color.FromArgb(150, Color.Green);
                // The middle row (R-1)/2, for example 9 when R is 19, taken over all columns gives
                // a closed ring.
                j = (pt3.GetLength(0) - 1) / 2;
                for (i = 0; i < pt3.GetLength(1); i++)
                {
                    pS = pt3[j, i] * mScale2 * mAE;
                    pt[i] = setOrigin2Center(pS.X, pS.Y, polarRect);
                }
                ggg.DrawPolygon(pen, pt);
            }
            pen.Dispose();
     }

        private void draw3DPolarMesh(Graphics ggg, DataSeries ds, Matrix3 mAE, Matrix3 mScale2, Rectangle polarRect)
        {
            Pen pen = new Pen(ds.seriesLineStyle.lineColor, ds.seriesLineStyle.lineThickness);
            pen.DashStyle = ds.seriesLineStyle.lineDashStyle;

            PointF[] pt = new PointF[4];
            Point3[,] pt3 = ds.seriesPointArray;
            // Every grid point is projected once into pt2; the cells below then reuse neighbouring
            // corners.
            PointF[,] pt2 = new PointF[pt3.GetLength(0), pt3.GetLength(1)];
        
            float zmin=0;
            
            float zmax = Math.Max(1.0f, 1.0f - MaxGraph / MinGraph);
            for (int j = 0; j < pt3.GetLength(1); j++)
            {
                for (int i = 0; i < pt3.GetLength(0); i++)
                {
                    pt2[i, j] = setOrigin2CenterLeft(pt3[i, j] * mScale2 * mAE, polarRect);
                }
            }
            for (int j = 0; j < pt3.GetLength(1) - 1; j++)
            {
                for (int i = 0; i < pt3.GetLength(0) - 1; i++)
                {
                    int n = i;
                    // Reversing the row index changes which cells are painted last and so end up
                    // drawn over the others.
                    if (Azimuth >= -180 && Azimuth < 0)
                    {
                        n = pt3.GetLength(0) - 2 - i;
                    }

                    pt[0] = new PointF(pt2[n, j].X, pt2[n, j].Y);
                    pt[1] = new PointF(pt2[n, j + 1].X, pt2[n, j + 1].Y);
                    pt[2] = new PointF(pt2[n + 1, j + 1].X, pt2[n + 1, j + 1].Y);
                    pt[3] = new PointF(pt2[n + 1, j].X, pt2[n + 1, j].Y);

                    if (this.IsColorLegend)
                    {
                        // The cell's pen color comes from the distance of its (n, j) corner from
                        // the origin.
                        Color cc = AddColor(pt3[n, j], zmin, zmax);
                        pen.Dispose();
                        pen = new Pen(cc, ds.seriesLineStyle.lineThickness);
                        pen.DashStyle = ds.seriesLineStyle.lineDashStyle;
                    }
                    ggg.DrawPolygon(pen, pt);
                }
            }
            pen.Dispose();
        }


        private void draw3DPolarSurface(Graphics ggg, DataSeries ds, Matrix3 mAE, Matrix3 mScale2, Rectangle polarRect)
        {
            Pen pen = new Pen(ds.seriesLineStyle.lineColor, ds.seriesLineStyle.lineThickness);
            pen.DashStyle = ds.seriesLineStyle.lineDashStyle;
            SolidBrush sb = new SolidBrush(Color.Black);
            PointF[] pt = new PointF[4];
            Point3[,] pt3 = ds.seriesPointArray;
            PointF[,] pt2 = new PointF[pt3.GetLength(0), pt3.GetLength(1)];
            float zmin = 0;
            float zmax = Math.Max(1.0f, 1.0f - MaxGraph / MinGraph);
            for (int j = 0; j < pt3.GetLength(1); j++)
            {
                for (int i = 0; i < pt3.GetLength(0); i++)
                {
                    pt2[i, j] = setOrigin2CenterLeft(pt3[i, j] * mScale2 * mAE, polarRect);
                }
            }
            // Like the mesh, but j also takes the last column, and that column is joined back to
            // column 0 so the surface closes. With C 36, column 35 pairs with 0.
            for (int j = 0; j < pt3.GetLength(1); j++)
            {
                for (int i = 0; i < pt3.GetLength(0) - 1; i++)
                {
                    if (j == pt3.GetLength(1) - 1)
                    {
                        pt[0] = new PointF(pt2[i, j].X, pt2[i, j].Y);
                        pt[1] = new PointF(pt2[i, 0].X, pt2[i, 0].Y);
                        pt[2] = new PointF(pt2[i + 1, 0].X, pt2[i + 1, 0].Y);
                        pt[3] = new PointF(pt2[i + 1, j].X, pt2[i + 1, j].Y);
                    }
                    else
                    {
                        pt[0] = new PointF(pt2[i, j].X, pt2[i, j].Y);
                        pt[1] = new PointF(pt2[i, j + 1].X, pt2[i, j + 1].Y);
                        pt[2] = new PointF(pt2[i + 1, j + 1].X, pt2[i + 1, j + 1].Y);
                        pt[3] = new PointF(pt2[i + 1, j].X, pt2[i + 1, j].Y);
                    }
                    Color cc = AddColor(pt3[i, j], zmin, zmax);
                    // A new brush is made for each cell, after the previous one is disposed.
                    sb.Dispose();
                    sb = new SolidBrush(cc);
                    ggg.FillPolygon(sb, pt);
                    // Fill colors have alpha 160 from AddColor. Outlines are drawn only when the
                    // series line is visible.
                    if (ds.seriesLineStyle.lineIsVisible)
                    {
                        ggg.DrawPolygon(pen, pt);
                    }
                }
            }
            pen.Dispose();
            sb.Dispose();
        }



        private void drawColorLegend(Graphics ggg, DataSeries ds, Rectangle polarRect)
        {
            if (!IsColorLegend) return;
            Pen pen = new Pen(TickColor, 1);
            SolidBrush sb = new SolidBrush(TickColor);
            StringFormat sfTickLabel = new StringFormat();
            sfTickLabel.Alignment = StringAlignment.Near;
            SizeF fontSize = ggg.MeasureString("A", TickFont);
           
            int x, y, w, h;
            Point3[] pt3 = new Point3[64];
            PointF[] ptsDraw = new PointF[4];
            float zmin = 0;
            // 64 samples from 0 to zmax at steps of zmax/63 give 63 bands. The bar sits at 5/6 of
            // the width, spans 10% to 90% of the height and is Width/25 wide.
            float zmax = Math.Max(1.0f, 1.0f - MaxGraph / MinGraph);

            float zint = (zmax - zmin) / 63;
            x = 5 * polarRect.Width / 6;//pixels
            y = polarRect.Height / 10;
            w = polarRect.Width / 25;
            h = 8 * polarRect.Height / 10;

            //------make color array
            for (int i = 0; i < 64; i++)
            {
                // Points lie on the Z axis, so the radius AddColor computes is exactly z.
                pt3[i] = new Point3(0, 0, zmin + i * zint, 1);
            }
            //------read the color array
            for (int i = 0; i < 63; i++)
            {
                Color cc = AddColor(pt3[i], zmin, zmax);
                sb.Dispose();
                sb = new SolidBrush(cc);

                // z maps linearly from the bottom, at zmin, to the top, at zmax. With Height 500
                // (y 50, h 400) and zmax 1, z 0.5 lands at 250.
                float yCoordinatei = y + h - (pt3[i].Z - zmin) / ((zmax - zmin) / h);
                float yCoordinateip1 = y + h - (pt3[i + 1].Z - zmin) / ((zmax - zmin) / h);

                ptsDraw[0] = new PointF(x, yCoordinateip1);
                ptsDraw[1] = new PointF(x + w, yCoordinateip1);
                ptsDraw[2] = new PointF(x + w, yCoordinatei);
                ptsDraw[3] = new PointF(x, yCoordinatei);
                ggg.FillPolygon(sb, ptsDraw);
            }

            ggg.DrawRectangle(pen, x, y, w, h);
            sb.Dispose();
            sb = new SolidBrush(TickColor);

            float d = 0.1f * w; //d is the length of the line from legend frame to tick

            //Ticks on left and right
            for (float i = zmin; i <= zmax; i += (zmax - zmin) / 4)
            {
                float z = y + h - (i - zmin) / ((zmax - zmin) / h);
                ggg.DrawLine(pen, x, z, x + d, z);
                ggg.DrawLine(pen, x + w, z, x + w - d, z);
                ggg.DrawString((MinGraph * (1 - i)).ToString("0.0").PadLeft(5),
                    this.TickFont, sb, new PointF(x + w + 5, z - fontSize.Height / 2), sfTickLabel);
            }

            ggg.DrawString("(dB)".PadLeft(5), this.TickFont, sb, x + w + 5, 5);
            pen.Dispose();
            sb.Dispose();
            sfTickLabel.Dispose();
        }

        private void drawDataTitle(Graphics ggg, DataSeries ds, int flag, Rectangle polarRect)
        {
            // Flag 2 centers the name under the left square of side min(Width, Height); flag 3
            // centers it across the full width. Other flags draw nothing.
            SizeF sz = ggg.MeasureString(ds.seriesName, this.TitleFont);
            SolidBrush sb = new SolidBrush(TitleColor);
            if (flag == 2) ggg.DrawString(ds.seriesName, TitleFont,
                sb, new PointF((Math.Min(polarRect.Width, polarRect.Height) - sz.Width) / 2,
                polarRect.Height - sz.Height * 2));
            else if (flag == 3) ggg.DrawString(ds.seriesName, TitleFont,
                sb, new PointF((polarRect.Width - sz.Width) / 2, polarRect.Height - sz.Height * 2));
            sb.Dispose();
        }
        private Color AddColor(Point3 pt, float zmin, float zmax)
        {

            // Add a color to the point as a function of its distance from the origin
            int d = cMap.GetLength(0);
            float x = (float)Math.Sqrt(pt.Z * pt.Z + pt.X * pt.X + pt.Y * pt.Y);
            // Maps the radius linearly from row 1 at zmin to row d at zmax. With d 64, zmin 0,
            // zmax 1 and radius 0.5 this gives 32.5, which Math.Round takes to 32, so row 31 is
            // read. The clamps give radii outside the range the end colors.
            int jj = (int)Math.Round((d * (x - zmin) + (zmax - x)) / (zmax - zmin));
            if (jj < 1) jj = 1;
            if (jj > d) jj = d;
            Color cc = Color.FromArgb(160, cMap[jj - 1, 1], cMap[jj - 1, 2], cMap[jj - 1, 3]);
            return cc;
        }



        public void drawSoundSource(Graphics ggg, int flag, Point3[] sourceLoc, 
            Matrix3 mAE, Matrix3 mScale1, Rectangle sourceRect)
        {
            // Each element of the caller's array is replaced by its transformed value, so passing
            // the same array again applies mScale1 and mAE a second time. Each dot is a filled
            // circle of radius SourceSize.
            if (sourceLoc == null || sourceLoc.Length == 0) return;
            SolidBrush sb = new SolidBrush(this.SourceColor);
            for (int i = 0; i < sourceLoc.Length; i++)
            {
                sourceLoc[i] = sourceLoc[i] * mScale1 * mAE;
                PointF pt = setOrigin2Center(sourceLoc[i].X, sourceLoc[i].Y, sourceRect);
                ggg.FillEllipse(sb, pt.X - this.SourceSize, pt.Y - this.SourceSize, SourceSize * 2, SourceSize * 2);
            }
            sb.Dispose();
        }
 


        public PointF setOrigin2Center(float x, float y, Rectangle rectSource)
        {
            // return a pt with origin changed to center of rect
            PointF p = new PointF();
            // Width/2 is integer division, so Width 401 centers at 200. Y is flipped so that
            // positive y points up. The rectangle's own X and Y are not used.
            p.X = rectSource.Width / 2 + x;
            p.Y = rectSource.Height / 2 - y;
            return p;
        }

        public PointF setOrigin2CenterLeft(Point3 p3, Rectangle rectPolar)
        {
            // return a pt with origin changed to center of the left square of rect
            PointF p = new PointF();
            // The origin is the center of the square of side min(Width, Height) at the top left:
            // 800 by 600 gives (300, 300).
            int d = Math.Min(rectPolar.Width, rectPolar.Height);
            p.X = d / 2 + p3.X;
            p.Y = d / 2 - p3.Y;
            return p;
        }


    }
}
