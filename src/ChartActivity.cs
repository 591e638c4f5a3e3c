using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// The forecast temperatures over time as a curve: the 3-hourly periods of
    /// ModMain.savedWeathersOpen. The values come as shown on the pages, e.g. "22°C", so the
    /// number is read back from the text.
    /// </summary>
    [Activity(Label = "ChartActivity")]
    public class ChartActivity : Activity
    {
        RelativeLayout myChart;
        TemperChart WeatherChart;
        List<double> values;
        List<string> labels;
        string unit = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.weather_chart);
                FindViewById<TextView>(Resource.Id.dtvl_name).Text = Resources.GetString(Resource.String.weatherChart);
                FindViewById<TextView>(Resource.Id.dtvl_gps).Text = ModMain.loc_Name + ", " + ModMain.loc_Coor;
                myChart = FindViewById<RelativeLayout>(Resource.Id.chartWeather);

                values = new List<double>();
                labels = new List<string>();
                // The weekday is written at the first period of each day.
                foreach (OpenHoursCollection ohc in ModMain.savedWeathersOpen)
                {
                    bool first = true;
                    foreach (OpenForecastPeriod wfp in ohc.HoursWeathr)
                    {
                        AddValue(wfp.curr_temp, first ? ohc.dateofday : null);
                        first = false;
                    }
                }
                WeatherChart = new TemperChart(this, values, labels, unit);
                myChart.AddView(WeatherChart);
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// "22°C" gives 22 and the unit "°C"; the number was written in the current culture. A
        /// text without a number is left out.
        /// </summary>
        private void AddValue(string temp, string label)
        {
            if (temp == null) return;
            int deg = temp.IndexOf('°');
            double val;
            if (deg < 1 || !double.TryParse(temp.Substring(0, deg), NumberStyles.Float, CultureInfo.CurrentCulture, out val))
                return;
            unit = temp.Substring(deg);
            values.Add(val);
            labels.Add(label);
        }

        /// <summary>
        /// Draws the values left to right at equal steps between the lowest and highest value
        /// (one degree of margin each side), with these two values written on the left, and a
        /// vertical line with its label where a label is given.
        /// </summary>
        class TemperChart : View
        {
            List<double> chartValues;
            List<string> chartLabels;
            string chartUnit;

            public TemperChart(Context context, List<double> values, List<string> labels, string unit) : base(context)
            {
                chartValues = values;
                chartLabels = labels;
                chartUnit = unit;
            }

            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
            }

            protected override void OnDraw(Canvas canvas)
            {
                base.OnDraw(canvas);
                if (chartValues.Count == 0) return;
                float textSize = 28f * ModMain.chartextscale;
                float left = textSize * 4, top = textSize, right = MeasuredWidth - textSize, bottom = MeasuredHeight - textSize * 2;

                double maxVal = double.MinValue, minVal = double.MaxValue;
                foreach (double v in chartValues)
                {
                    if (v > maxVal) maxVal = v;
                    if (v < minVal) minVal = v;
                }
                maxVal = System.Math.Ceiling(maxVal) + 1;
                minVal = System.Math.Floor(minVal) - 1;
                float stepX = (right - left) / System.Math.Max(1, chartValues.Count - 1);
                float scaleY = (float)((bottom - top) / (maxVal - minVal));

                Paint axis = new Paint { Color = Color.Gray, StrokeWidth = 2 };
                Paint grid = new Paint { Color = Color.LightGray, StrokeWidth = 1 };
                Paint line = new Paint { Color = Color.Red, StrokeWidth = 4, AntiAlias = true };
                Paint text = new Paint { Color = Color.Black, TextSize = textSize, AntiAlias = true };

                canvas.DrawLine(left, top, left, bottom, axis);
                canvas.DrawLine(left, bottom, right, bottom, axis);
                canvas.DrawText(maxVal.ToString("0") + chartUnit, 0, top + textSize / 2, text);
                canvas.DrawText(minVal.ToString("0") + chartUnit, 0, bottom, text);

                for (int i = 0; i < chartValues.Count; i++)
                {
                    float x = left + i * stepX;
                    if (chartLabels[i] != null)
                    {
                        canvas.DrawLine(x, top, x, bottom, grid);
                        canvas.DrawText(chartLabels[i], x + 4, bottom + textSize * 1.5f, text);
                    }
                    if (i > 0)
                    {
                        canvas.DrawLine(x - stepX, top + (float)(maxVal - chartValues[i - 1]) * scaleY,
                                        x, top + (float)(maxVal - chartValues[i]) * scaleY, line);
                    }
                }
            }
        }
    }
}
