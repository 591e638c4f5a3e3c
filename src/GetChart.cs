using System;
using System.IO;
using System.Xml.Serialization;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace MelraRen
{
    /// <summary>
    /// The altimeter's profile: the elevation of each point (Elvunit) against the distance run
    /// along the course (the Valstep steps added up), from point InizChart to FineChart, with the
    /// sea level drawn at 0. It takes its attributes as the XML that
    /// StorageHelper.StringSerializeClass makes of a ChartAttrClass; values are in the user's
    /// unit (InitUnit), as AltmtActivity converted them.
    /// </summary>
    public class GetChart : View
    {
        ChartAttrClass myAttributes;

        public GetChart(Context context, string attrs) : base(context)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ChartAttrClass));
                StringReader stringReader = new StringReader(attrs);
                myAttributes = (ChartAttrClass)xmlSerializer.Deserialize(stringReader);
                stringReader.Close();
            }
            catch (System.Exception ex)
            {
                // Without attributes (a null or unreadable string) nothing is drawn.
                string a = ex.Message;
                myAttributes = null;
            }
        }

        /// <summary>
        /// The chart is the square AltmtActivity sized to the shorter screen side.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (myAttributes == null)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                return;
            }
            SetMeasuredDimension(myAttributes.XdimChart, myAttributes.YdimChart);
        }

        /// <summary>
        /// Draws the frame, the sea level line, the profile (red where it rises above sea
        /// level) and the labels: highest and lowest altitude, 0 at the sea level, the distance
        /// at both ends and the unit. The height scale runs from Min_alt to Max_alt, widened to
        /// take in the sea level.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (myAttributes == null || myAttributes.Elvunit == null || myAttributes.Valstep == null) return;
            try
            {
                float textSize = 14 * ModMain.chartextscale;
                float left = textSize * 5;
                float top = textSize * 2;
                float right = myAttributes.XdimChart - textSize;
                float bottom = myAttributes.YdimChart - textSize * 3;

                // Points InizChart..FineChart are at index 0.. of Elvunit; Valstep[k] is the
                // step from point k to point k + 1.
                int nrPoint = System.Math.Min(myAttributes.FineChart - myAttributes.InizChart + 1, myAttributes.Elvunit.Length);
                double altTop = System.Math.Max(myAttributes.Max_alt, 0);
                double altBottom = System.Math.Min(myAttributes.Min_alt, 0);
                if (altTop == altBottom) altTop = altBottom + 1;
                double distTot = myAttributes.Disttot;
                if (System.Double.IsNaN(distTot) || distTot <= 0) distTot = 1;
                string unit = ModUtil.UnitDisplay(myAttributes.InitUnit);

                Paint framePaint = new Paint { Color = Color.Gray, StrokeWidth = 1 * ModMain.chartextscale };
                framePaint.SetStyle(Paint.Style.Stroke);
                Paint seaPaint = new Paint { Color = Color.Blue, StrokeWidth = 2 * ModMain.chartextscale };
                Paint landPaint = new Paint { Color = Color.Red, StrokeWidth = 3 * ModMain.chartextscale };
                Paint depthPaint = new Paint { Color = Color.Black, StrokeWidth = 3 * ModMain.chartextscale };
                Paint textPaint = new Paint { Color = Color.Black, TextSize = textSize, AntiAlias = true };

                canvas.DrawRect(left, top, right, bottom, framePaint);

                float ySea = YChart(0, altTop, altBottom, top, bottom);
                canvas.DrawLine(left, ySea, right, ySea, seaPaint);

                double distanza = 0;
                float x1 = left;
                float y1 = YChart(myAttributes.Elvunit[0], altTop, altBottom, top, bottom);
                for (int k = 1; k < nrPoint; k++)
                {
                    distanza += myAttributes.Valstep[k - 1];
                    float x2 = left + (float)(distanza / distTot) * (right - left);
                    float y2 = YChart(myAttributes.Elvunit[k], altTop, altBottom, top, bottom);
                    if (myAttributes.Elvunit[k - 1] > 0 || myAttributes.Elvunit[k] > 0)
                        canvas.DrawLine(x1, y1, x2, y2, landPaint);
                    else
                        canvas.DrawLine(x1, y1, x2, y2, depthPaint);
                    x1 = x2;
                    y1 = y2;
                }

                // Altitude labels left of the frame, distance labels under it.
                canvas.DrawText(unit, textSize, top - textSize / 2, textPaint);
                canvas.DrawText(myAttributes.Max_alt.ToString("0.0").Replace(",", "."), textSize / 2,
                    YChart(myAttributes.Max_alt, altTop, altBottom, top, bottom), textPaint);
                if (myAttributes.Min_alt != myAttributes.Max_alt)
                    canvas.DrawText(myAttributes.Min_alt.ToString("0.0").Replace(",", "."), textSize / 2,
                        YChart(myAttributes.Min_alt, altTop, altBottom, top, bottom), textPaint);
                if (myAttributes.Max_alt != 0 && myAttributes.Min_alt != 0)
                    canvas.DrawText("0", textSize / 2, ySea, textPaint);
                canvas.DrawText("0", left, bottom + textSize * 1.5f, textPaint);
                string distText = myAttributes.Disttot.ToString("0").Replace(",", ".") + " " + unit;
                canvas.DrawText(distText, right - textPaint.MeasureText(distText), bottom + textSize * 1.5f, textPaint);
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// The height on the chart of an altitude: altTop at the top of the frame, altBottom at
        /// its bottom.
        /// </summary>
        private float YChart(double altitude, double altTop, double altBottom, float top, float bottom)
        {
            return top + (float)((altTop - altitude) / (altTop - altBottom)) * (bottom - top);
        }
    }
}
