/*
 * Places and draws the data labels of a pie or donut chart. RenderLabels walks the sectors in the
 * render context's hit list and derives an anchor point for each from the label position mode. It
 * builds each label's text with LabelTextBuilder, lets the chart change or cancel it through
 * OnLabelRendering, and applies Hide or Trim through the overlap helper for that mode before
 * drawing. In Auto mode labels are only collected; after the loop LayoutAuto arranges them,
 * HandleOverlapping hides clashing ones, and only then are they drawn. MeasureLabelSpacing is
 * separate: it measures the tallest label text and sets the engine's font as it does so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Chart;

internal class PieLabelLayout
{
    /// <summary>
    /// Chart supplying the data label settings, point values and the label rendering callbacks.
    /// </summary>
    IPieChart _pieChart;
    /// <summary>
    /// Render context whose hit list, center, outer radius, layout area and connected area drive
    /// every placement below.
    /// </summary>
    PieRenderContext _layout;
    public PieLabelLayout(IPieChart pieChart, PieRenderContext layout)
    {
        this._pieChart = pieChart;
        this._layout = layout;
    }

    /// <summary>
    /// Sets the label style on the engine once, then handles each sector. Non-Auto labels are drawn
    /// inside the loop; Auto labels are queued and drawn after layout and overlap handling.
    /// </summary>
    public void RenderLabels(IRenderEngine2 re)
    {
        var hitTest = _layout._hitRects;
        int len = hitTest.Count;
        var dataLabel = _pieChart.DataLabel;
        var position = dataLabel.Position;
        int padding = 2;

        var connectingLine = dataLabel.ConnectingLine;
        var offset = dataLabel.Offset;
        // A connecting line with no offset would collapse to a point at the anchor, so the offset
        // defaults to 8 in that case.
        if (connectingLine && offset == 0)
        {
            offset = 8;
        }

        var labelStyle = ((IStyleProvider)dataLabel).GetStyle(null);
        // Fill is set from the stroke brush, so the label text takes the stroke colour of the
        // label style.
        re.SetFill(labelStyle.Stroke);
        re.SetStrokeThickness(labelStyle.StrokeThickness);
        re.SetStroke(labelStyle.Stroke);
        re.SetFont(labelStyle.Font);

        // The border style stays null when no border is wanted; the text renderers receive it as
        // is.
        _Style borderStyle = dataLabel.Border
            ? ((IStyleProvider)dataLabel).GetStyle("Border")
            : null;

        var autoLabels = new List<LabelItem>();
        for (int i = 0; i < len; i++)
        {
            PiePointInfo r = hitTest[i];
            // Only sectors with a positive radius and an int Tag can be labelled, because the Tag
            // is used below as the point index.
            if (r == null || r.Tag == null || !(r.Tag is int) || r.Radius <= 0)
            {
                continue;
            }

            double radius = r.Radius;
            double angle = r.StartAngle;
            double space = 0;
            var xAlign = 1;
            var yAlign = 1;

            if (position == PieLabelPosition.Center)
            {
                var donut = r as DonutPointInfo;
                // Moves the anchor to the middle of the ring: radius becomes (R + hole) / 2. For R
                // = 100 and hole 40 that is 70; for a plain pie (hole 0) it is 50.
                radius *= 0.5 * (1 + (donut == null ? 0: donut.HoleRadius) / r.Radius);
            }
            else if (position == PieLabelPosition.Radial)
            {
                var donut = r as DonutPointInfo;
                radius *= 0.5 * (1 + (donut == null ? 0 : donut.HoleRadius) / r.Radius);
                // For the Radial mode the text rotation is the negated angle, so the text runs
                // along the radius.
                angle = MathUtils.ClampAngle(angle);
                space = -angle;
                // In the left half of the circle (90..180 or -180..-90) the rotation gets 180
                // degrees more, turning the text around.
                if (angle <= -90 && angle >= -180 || angle >= 90 && angle <= 180)
                {
                    space += 180;
                }
            }
            else if (position == PieLabelPosition.Circular)
            {
                var donut = r as DonutPointInfo;
                radius *= 0.5 * (1 + (donut == null ? 0 : donut.HoleRadius) / r.Radius);
                angle = MathUtils.ClampAngle(angle);
                // In the Circular mode the rotation follows the sector angle so the text can run
                // along the arc.
                space = angle;
            }

            // Degrees become radians for Math.Cos and Math.Sin; the label direction comes from the
            // sector's StartAngle.
            angle *= Math.PI / 180;
            var r1 = radius;
            // Outside pushes the label position out by the offset and Inside pulls it in; the
            // anchor radius itself is unchanged.
            if (position == PieLabelPosition.Outside)
            {
                r1 += offset;
            }
            else if (position == PieLabelPosition.Inside)
            {
                r1 -= offset;
            }
            _Point location = new _Point(r.Center.X + r1 * Math.Cos(angle), r.Center.Y + r1 * Math.Sin(angle));
            if (dataLabel.Border && position != PieLabelPosition.Center)
            {
                if (xAlign == 0)
                    location.X += padding;
                else if (xAlign == 2)
                    location.X -= padding;
                if (yAlign == 0)
                    location.Y += padding;
                else if (yAlign == 2)
                    location.Y -= padding;
            }

            // labels
            var label = new HitTestInfo(_pieChart, new _Point(r.Center.X + radius * Math.Cos(angle), r.Center.Y + radius * Math.Sin(angle)), ChartElement.SeriesSymbol);
            label.SetData(null, (int)r.Tag);

            if (label.PointIndex >= 0)
            {
                LabelTextBuilder vc = new LabelTextBuilder(label);
                string content = vc.ConvertString(dataLabel.Content);
                if (!string.IsNullOrEmpty(content))
                {
                    _Point pos = location;
                    // The position before the shift is kept in pos; the connecting line and the
                    // Auto label rectangle start from it.
                    location = MeasureString(re, pos, angle, content, position);
                    var r0 = r as DonutPointInfo;
                    // The handler gets the text by ref and may change it; when it returns false
                    // the label is neither drawn nor queued, and OnLabelRendered is not called.
                    if (_pieChart.OnLabelRendering(re, ref content, r.Center.X, r.Center.Y, i, r.Radius, r0 == null ? 0 : r0.HoleRadius, r.StartAngle, r.Sweep))
                    {
                        if (dataLabel.Overlapping != PieLabelOverlapping.None)
                        {
                            if (position == PieLabelPosition.Radial)
                            {
                                content = HandleOverlappingRadial(re, content, dataLabel.Overlapping, r);
                            }
                            else if (position == PieLabelPosition.Circular)
                            {
                                content = HandleOverlappingCircular(re, content, dataLabel.Overlapping, r);
                            }
                            else if (position == PieLabelPosition.Inside || position == PieLabelPosition.Center)
                            {
                                content = HandleOverlappingInside(re, content, dataLabel.Overlapping, location, r, yAlign);
                            }
                            // Hide sets the text to null, which drops the label completely.
                            if (string.IsNullOrEmpty(content))
                                continue;
                            // Trimming may have shortened the text, so the shift is measured again
                            // from the same pos.
                            location = MeasureString(re, pos, angle, content, position);
                        }

                        // add to auto labels
                        if (position == PieLabelPosition.Auto)
                        {
                            var size = re.MeasureString(content);
                            // Auto labels are only recorded here: a rectangle of the text size
                            // centred on pos, the anchor as Symbol, and the sector for sorting and
                            // grouping.
                            autoLabels.Add(new LabelItem
                            {
                                Center = pos,
                                Symbol = new _Point(r.Center.X + radius * Math.Cos(angle), r.Center.Y + radius * Math.Sin(angle)),
                                Label = new _Rect(
                                pos.X - size.Width * 0.5, pos.Y - size.Height * 0.5,
                                size.Width, size.Height),
                                Text = content,
                                Sector = r
                            });
                        }
                        else
                        {
                            // connecting line and text

                            // render
                            if (connectingLine)
                            {
                                _Point cpt = new _Point(r.Center.X + radius * Math.Cos(angle), r.Center.Y + radius * Math.Sin(angle));
                                // The line runs from the unshifted label position to the anchor on
                                // the sector.
                                re.DrawLine(pos.X, pos.Y, cpt.X, cpt.Y);
                            }
                            if (position == PieLabelPosition.Circular)
                            {
                                RenderUtils.RenderCircularText(re, content, location, r.Center, space, radius, labelStyle, borderStyle);
                            }
                            else
                            {
                                // Both alignments are 1 and the text rotates by space around its
                                // own position; Circular text goes through RenderCircularText
                                // instead.
                                RenderUtils.RenderRotatedText(re, content, location, xAlign, yAlign, location, space, labelStyle, borderStyle);
                            }

                            // notify
                            _pieChart.OnLabelRendered(re, content, r.Center.X, r.Center.Y, i, r.Radius, r0 == null ? 0 : r0.HoleRadius, r.StartAngle, r.Sweep);
                        }
                    }
                }
            }
        }

        // using radial method to position the labels
        if (position == PieLabelPosition.Auto)
        {
            // LayoutAuto reorders the list and sets each Label rectangle; HandleOverlapping then
            // sets Label to null for labels it hides, which the loop below skips.
            LayoutAuto(re, autoLabels);

            // handle overlapping
            HandleOverlapping(re, autoLabels, _layout._connectedArea, LabelOverlappingOptions.OverlapDataPoints);

            // connecting lines and text
            var centers = _layout._center;
            for (int i = 0; i < autoLabels.Count; i++)
            {
                var item = autoLabels[i];
                if (item.Label == null)
                    continue;
                var rect = item.Label.Value;
                var center = item.Label.Value.Center;
                // draw connecting line
                if (connectingLine)
                {
                    // In order not to make too long line, we need to calculate the offset position instead of label center
                    double angle = -Math.Atan2(center.Y - centers.Y, center.X - centers.X);
                    // The line ends half a label width and height from the centre toward the pie.
                    // For a label straight right of the pie center the angle is 0, so it ends at
                    // the middle of the label's left edge.
                    double cd = 0.5;
                    var cpt = new _Point(center.X - cd * rect.Width * Math.Cos(angle), center.Y + cd * rect.Height * Math.Sin(angle)); // Canvas CS
                    re.DrawLine(item.Symbol.X, item.Symbol.Y, cpt.X, cpt.Y);
                }

                // Auto labels are drawn unrotated, centred in their laid-out rectangle.
                RenderUtils.RenderRotatedText(re, item.Text, center, 1, 1, item.Center, 0, labelStyle, borderStyle);
            }
        }
    }

    /// <summary>
    /// Sorts the labels by falling absolute sweep and hands them to LabelGroupArranger with up to
    /// maxTries attempts; the list is refilled in that order, which HandleOverlapping depends on.
    /// </summary>
    void LayoutAuto(IRenderEngine re, List<LabelItem> infos, int maxTries = 100)
    {
        var mpie = RenderUtils.AsMultiPie(_pieChart);
        // With more than one group each pie is arranged on its own, so labels of one pie never
        // push against those of another.
        if (mpie != null && mpie.NGroups > 1) //to layout each group individually for multi pie chart
        {
            var groupCount = mpie.NGroups;
            var valueCount = mpie.GetValues(0)?.Length;
            var groupItems = new List<LabelItem>[groupCount];
            for (int i = 0; i < groupCount; i++)
            {
                groupItems[i] = new List<LabelItem>();
            }

            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                var sector = info.Sector as PiePointInfo;
                if (sector != null)
                {
                    // The group is the point index divided by the value count of group 0. With 4
                    // values per group, Tag 9 falls into group 2.
                    groupItems[((int)sector.Tag / valueCount).Value].Add(info);
                }
            }
            infos.Clear();
            for (int i = 0; i < groupCount; i++)
            {
                var items = groupItems[i];
                //sort by sweep
                items = items.OrderByDescending(x => Math.Abs(((PiePointInfo)x.Sector).Sweep)).ToList();
                // items[0] is the largest sector after sorting; a pie with no slices gets no labels.
                if (items.Count == 0)
                    continue;
                PiePointInfo sector0 = (PiePointInfo)items[0].Sector;
                // Each group is laid out in a square centred on its largest sector, 30 units wider
                // than that sector's radius on each side.
                double rmax = sector0.Radius + 30;
                var groupArranger = new LabelGroupArranger(sector0.Radius);
                groupArranger.LayoutObjects(re, items, new _Rect(sector0.Center.X - rmax, sector0.Center.Y - rmax, 2 * rmax, 2 * rmax), maxTries);
                // The list comes back group by group, each group sorted by sweep.
                infos.AddRange(items);
            }

            return;
        }

        //sort by sweep, in the caller's list, so that larger sectors win when overlaps are handled
        var sorted = infos.OrderByDescending(x => Math.Abs(((PiePointInfo)x.Sector).Sweep)).ToList();
        infos.Clear();
        infos.AddRange(sorted);
        // A single pie uses the context's outer radius and whole layout area.
        var arranger = new LabelGroupArranger(_layout._outerRadius);
        arranger.LayoutObjects(re, infos, _layout._layoutArea, maxTries);
    }

    /// <summary>
    /// Returns pos shifted along the label direction by the text size, so the text clears the
    /// anchor. Outside moves out by half the size plus 2; with width 40 at angle 0 that is X + 22.
    /// Inside moves in by 0.6 of the size plus 2; other modes are returned unchanged.
    /// </summary>
    _Point MeasureString(IRenderEngine re, _Point pos, double angle, string content, PieLabelPosition position)
    {
        var size = re.MeasureString(content);
        double xoffset = 0, yoffset = 0;
        int padding = 2;
        if (position == PieLabelPosition.Outside)
        {
            xoffset = 0.5 * size.Width + padding;
            yoffset = 0.5 * size.Height + padding;
        }
        else if (position == PieLabelPosition.Inside)
        {
            xoffset = -(0.6 * size.Width + padding);
            yoffset = -(0.6 * size.Height + padding);
        }

        pos.X += xoffset * Math.Cos(angle);
        pos.Y += yoffset * Math.Sin(angle);
        return pos;
    }

    /// <summary>
    /// Radial text runs along the radius, so the room is the ring thickness: R minus the hole
    /// radius for a donut, R for a pie.
    /// </summary>
    string HandleOverlappingRadial(IRenderEngine2 re, string content, PieLabelOverlapping overlapping, PiePointInfo r)
    {
        _Size size = re.MeasureString(content);
        double radiusMax = r.Radius;
        if (r is DonutPointInfo)
        {
            radiusMax -= ((DonutPointInfo)r).HoleRadius;
        }
        if (overlapping == PieLabelOverlapping.Hide)
        {
            if (size.Width > radiusMax)
            {
                content = null;
            }
        }
        else if (overlapping == PieLabelOverlapping.Trim)
        {
            // Trim shortens the text with an ellipsis at the end to fit that length; other modes
            // leave the text unchanged.
            content = RenderUtils.Compact(re, content, radiusMax, EllipsisFormat.End);
        }
        return content;
    }

    /// <summary>
    /// Circular text runs along the arc at mid-ring radius, and the room is that arc's length.
    /// </summary>
    string HandleOverlappingCircular(IRenderEngine2 re, string content, PieLabelOverlapping overlapping, PiePointInfo r)
    {
        _Size size = re.MeasureString(content);
        double radiusMax = 0.5 * r.Radius;
        if (r is DonutPointInfo)
        {
            radiusMax = 0.5 * (r.Radius + ((DonutPointInfo)r).HoleRadius);
        }

        // Arc length is radius times sweep in radians. A pie with R = 100 and a 36 degree sweep
        // gives 50 * 0.628, about 31.4.
        double textMax = radiusMax * r.Sweep * (Math.PI / 180);
        if (overlapping == PieLabelOverlapping.Hide)
        {
            if (size.Width > textMax)
            {
                content = null;
            }
        }
        else if (overlapping == PieLabelOverlapping.Trim)
        {
            content = RenderUtils.Compact(re, content, textMax, EllipsisFormat.End);
        }

        return content;
    }

    /// <summary>
    /// Finds the horizontal span around pos, at the text's height, that stays inside the sector,
    /// then hides or trims the text to fit it.
    /// </summary>
    string HandleOverlappingInside(IRenderEngine2 re, string content, PieLabelOverlapping overlapping, _Point pos, PiePointInfo sector, int yAlign/*Will always be 1 for inside labels*/)
    {
        _Size size = re.MeasureString(content);

        // Find the line segments of the outer arc that intersect the "label area" rectangle.
        List<double> x = new List<double>();
        // With yAlign 1 this shift is zero; 0 or 2 would move the line to the text's top or bottom
        // edge.
        pos.Y += (1 - yAlign) * 0.5 * size.Height;
        // Where does the "label area" rectangle intersect the radii that goes through the arc ends?
        double startRad = (sector.StartAngle - sector.Sweep) * (Math.PI / 180);
        double endRad = (sector.StartAngle + sector.Sweep) * (Math.PI / 180);
        double ox = sector.Center.X;
        double oy = sector.Center.Y;
        double ax = sector.Center.X + sector.Radius * Math.Cos(startRad);
        double ay = sector.Center.Y + sector.Radius * Math.Sin(startRad);
        // This is where the line through the center and the edge end crosses y = pos.Y. A
        // horizontal edge divides by zero, and the NaN and magnitude checks drop such results.
        double xi = ((ax - ox) / (ay - oy)) * (pos.Y - oy) + ox;
        if (!double.IsNaN(xi) && Math.Abs(xi) < 100000)
        {
            x.Add(xi);
        }
        double bx = sector.Center.X + sector.Radius * Math.Cos(endRad);
        double by = sector.Center.Y + sector.Radius * Math.Sin(endRad);
        xi = ((bx - ox) / (by - oy)) * (pos.Y - oy) + ox;
        if (!double.IsNaN(xi) && Math.Abs(xi) < 10000)
        {
            x.Add(xi);
        }

        // Where does the "label area" rectangle intersect the outer circle?
        double dy = sector.Center.Y - pos.Y;
        // If the line lies farther from the center than the radius, r2 is not positive and the
        // circle adds no crossing.
        double r2 = sector.Radius * sector.Radius - dy * dy;
        if (r2 > 0)
        {
            double xl = sector.Center.X - Math.Sqrt(r2);
            double x2 = sector.Center.X + Math.Sqrt(r2);
            x.Add(xl);
            x.Add(x2);
        }

        // If it's a donut pie chart we must similarly exclude the hole.
        if (sector is DonutPointInfo)
        {
            // Where does the "label area" rectangle intersect the inner circle?
            double r1 = ((DonutPointInfo)sector).HoleRadius * ((DonutPointInfo)sector).HoleRadius - dy * dy;
            if (r1 > 0)
            {
                double xl = sector.Center.X - Math.Sqrt(r1);
                double x2 = sector.Center.X + Math.Sqrt(r1);
                x.Add(xl);
                x.Add(x2);
            }
        }
        // Sorting lets the loop find the nearest crossing on each side of pos.X.
        x.Sort();

        double x0, x1;
        x0 = pos.X;
        x1 = pos.X;
        // x0 ends as the closest crossing left of pos.X and x1 as the first one right of it. A
        // side without a crossing stays at pos.X, giving zero room on that side.
        for (int i = 0; i < x.Count; i++)
        {
            if (x[i] < pos.X)
            {
                x0 = x[i];
            }
            else if (x[i] > pos.X)
            {
                x1 = x[i];
                break;
            }
        }

        if (overlapping == PieLabelOverlapping.Hide)
        {
            if (size.Width > x1 - x0)
            {
                content = null;
            }
            // Even when the width fits, the text box corners must also lie on the sector.
            if (!string.IsNullOrEmpty(content) && !IsPointRectOnPie(re, sector, pos, content, 10))
            {
                content = null;
            }
        }
        else if (overlapping == PieLabelOverlapping.Trim)
        {
            // Trim narrows the width in steps of 10 until the box lies on the sector. A span of 35
            // tries 35, 25, 15 and 5; if none fits, the last shortened text is kept.
            for (double i = x1 - x0; i > 0; i -= 10)
            {
                content = RenderUtils.Compact(re, content, i, EllipsisFormat.End);
                if (IsPointRectOnPie(re, sector, pos, content, 10))
                {
                    break;
                }
            }
        }

        return content;
    }

    /// <summary>
    /// True only if each of the four corners of a box of the text size, centred on pos, is within
    /// radius0 of the sector by its Distance.
    /// </summary>
    private bool IsPointRectOnPie(IRenderEngine re, PiePointInfo r, _Point pos, string content, double radius0 = 10)
    {
        var size = re.MeasureString(content);
        double hw = 0.5 * size.Width;
        double hh = 0.5 * size.Height;
        foreach (var item in new _Point[] { new _Point(pos.X - hw, pos.Y - hh)
                                              , new _Point(pos.X - hw, pos.Y + hh)
                                              , new _Point(pos.X + hw, pos.Y - hh)
                                              , new _Point(pos.X + hw, pos.Y + hh)})
        {
            if (r.Distance(item) > radius0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the spacing needed for the labels, based on the tallest label.
    /// </summary>
    public double MeasureLabelSpacing(IRenderEngine2 re, _Rect rect)
    {
        // No values gives 0; so do values that are all zero or NaN, or that produce no text.
        var values = _pieChart.GetValues();
        if (values == null)
            return 0;
        var dataLabel = _pieChart.DataLabel;
        var style = ((IStyleProvider)dataLabel).GetStyle(null);
        // The font is set on the engine so the measured heights match the rendered labels; the
        // engine keeps this font afterwards.
        re.SetFont(style.Font);

        double maxHeight = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == 0 || double.IsNaN(values[i]))
            {
                continue;
            }

            HitTestInfo label = new HitTestInfo(_pieChart, new _Point(), ChartElement.SeriesSymbol);
            label.SetData(null, i);
            LabelTextBuilder vc = new LabelTextBuilder(label);
            string txt = vc.ConvertString(dataLabel.Content);
            if (string.IsNullOrEmpty(txt))
            {
                continue;
            }

            _Size size = re.MeasureString(txt);
            maxHeight = Math.Max(maxHeight, size.Height);
        }

        // Five times the tallest label height is reserved as spacing.
        return maxHeight * 5;
    }

    /// <summary>
    /// Goes through the labels in list order, so a label that comes earlier, one of the larger
    /// sectors after LayoutAuto, always beats a later one.
    /// </summary>
    private void HandleOverlapping(IRenderEngine re, List<LabelItem> infos, _Rect area, LabelOverlappingOptions overlappings)
    {
        int n = infos.Count;
        // Each check runs only when its bit is clear in the options: outside for the symbol test,
        // inside for the area test.
        var outside = (overlappings & LabelOverlappingOptions.HasOverlappingOutMap) == 0;
        var inside = (overlappings & LabelOverlappingOptions.HasOverlappingInMap) == 0;
        var nHiddenLabels = 0;
        for (int i = 0; i < n; i++)
        {
            var item = infos[i];
            if (item.Label == null)
                continue;
            _Rect r = item.Label.Value;
            if (inside)
            {
                // Is item label  inside the pie ?
                _Rect intr = _Rect.Intersect(r, area);
                // A label sticking out sideways by more than 2 is cut to the area when the part
                // left is wider than 30 and Trim is set; otherwise it is hidden. A vertical
                // overhang of more than 2 always hides it.
                if (r.Width - intr.Width > 2)
                {
                    if (intr.Width > 30 && _pieChart.DataLabel.Overlapping == PieLabelOverlapping.Trim)
                    {
                        item.Label = intr;
                        item.Text = RenderUtils.Compact(re, item.Text, intr.Width, EllipsisFormat.End);
                    }
                    else
                    {
                        infos[i].Label = null;
                        nHiddenLabels++;
                        continue;
                    }
                }
                else if (r.Height - intr.Height > 2)
                {
                    infos[i].Label = null;
                    nHiddenLabels++;
                    continue;
                }
            }
            // Only labels that are still visible are compared; a hidden label no longer blocks
            // anything.
            for (int j = 0; j < i; j++)
            {
                if (infos[j].Label != null)
                {
                    _Rect s = infos[j].Label.Value;

                    //to exclude the rect include the Symbol
                    if (outside && r.Contains(infos[j].Symbol.X, infos[j].Symbol.Y))
                    {
                        infos[i].Label = null;
                        nHiddenLabels++;
                        break;
                    }

                    // how about intersects?
                    _Rect intersect = _Rect.Intersect(r, s);
                    // Small touches of up to 4 in either direction are tolerated; larger overlaps
                    // hide the later label.
                    if (intersect != _Rect.Empty && intersect.Width > 4 && intersect.Height > 4)
                    {
                        infos[i].Label = null;
                        nHiddenLabels++;
                        break;
                    }
                }
            }
        }

        // record the share of hidden labels
        var nm = _pieChart as IMetricProvider;
        if (nm != null)
        {
            // The metric is the share of hidden labels; with an empty list the double division
            // gives NaN.
            nm.SetMetric("NHiddenLabels", (double)nHiddenLabels / n);
        }
    }
}
