/*
 * View models for the parts of a cell style. Each copies the model's fields into notifying
 * properties in SetModel and builds a new model from them in GetModel, so edits never touch the
 * object the values came from. GetModel does not read its argument. Each SetModel dereferences its
 * model, so the model must not be null.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The font colour is kept as text; FontSize is copied as it is, with no range check.
    /// </summary>
    public class FontOptionsViewModel : ViewModelBase<FontOptions>
    {
        private string foreground;
        private double fontSize;

        public FontOptionsViewModel(FontOptions model) : base(model)
        {
        }

        public string Foreground
        {
            get => foreground;
            set { foreground = value; RaisePropertyChanged(nameof(Foreground)); }
        }

        public double FontSize
        {
            get => fontSize;
            set { fontSize = value; RaisePropertyChanged(nameof(FontSize)); }
        }

        public override void SetModel(FontOptions model)
        {
            Foreground = model.Foreground;
            FontSize = model.FontSize;
        }

        public override FontOptions GetModel(FontOptions model)
        {
            // The result holds only the two values edited here.
            return new FontOptions { Foreground = Foreground, FontSize = FontSize };
        }
    }

    /// <summary>
    /// The background stays the string the model holds; no conversion to a brush happens here.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string background;

        public CellBackgroundViewModel(CellBackground model) : base(model)
        {
        }

        public string Background
        {
            get => background;
            set { background = value; RaisePropertyChanged(nameof(Background)); }
        }

        public override void SetModel(CellBackground model)
        {
            Background = model.Background;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            return new CellBackground { Background = Background };
        }
    }

    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private double edgeValue;
        private string borderBrush;

        public BorderOptionsViewModel(BorderOptions model) : base(model)
        {
        }

        public double EdgeValue
        {
            get => edgeValue;
            set { edgeValue = value; RaisePropertyChanged(nameof(EdgeValue)); }
        }

        public string BorderBrush
        {
            get => borderBrush;
            set { borderBrush = value; RaisePropertyChanged(nameof(BorderBrush)); }
        }

        public override void SetModel(BorderOptions model)
        {
            EdgeValue = model.EdgeValue;
            BorderBrush = model.BorderBrush;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            return new BorderOptions { EdgeValue = EdgeValue, BorderBrush = BorderBrush };
        }
    }

    /// <summary>
    /// The colour a text cell takes while its stat lies in Range.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel range;
        private string color;

        public ColorRangeViewModel(ColorRange model) : base(model)
        {
        }

        public RangeViewModel Range
        {
            get => range;
            set { range = value; RaisePropertyChanged(nameof(Range)); }
        }

        public string Color
        {
            get => color;
            set { color = value; RaisePropertyChanged(nameof(Color)); }
        }

        public override void SetModel(ColorRange model)
        {
            // Each SetModel makes a new RangeViewModel and raises a change of Range, so a view
            // bound to the old one switches over. No default is passed, so its DefaultValue is the
            // range from 0 to infinity.
            Range = new RangeViewModel(model.Range);
            Color = model.Color;
        }

        public override ColorRange GetModel(ColorRange model)
        {
            // The colour and the nested range's current ends make up the result; the model passed
            // in is not read.
            return new ColorRange { Range = Range.GetModel(), Color = Color };
        }
    }
}
