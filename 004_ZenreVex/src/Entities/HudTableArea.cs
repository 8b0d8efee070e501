using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Entities
{
    /// <summary>
    /// Информация о рабочей области (размеры стола, стола видимой его части и ее размещение)
    /// </summary>
    public class HudTableArea
    {
        /// <summary>
        /// Промежуток по горизонтали между видимой областью и прямоугольником обертывающим текст
        /// </summary>
        public double PrescaledGapX;

        /// <summary>
        /// Промежуток по вертикали между видимой области и прямоугольником обертывающим текст
        /// </summary>
        public double PrescaledGapY;

        /// <summary>
        /// Размеры исходного, рабочего стола
        /// </summary>
        public Rect PrescaledArea;

        /// <summary>
        /// Коэффициенты сжимания рабочего стола до нужных размеров рамки HUD в соответсвии с настройками
        /// </summary>
        public double ScaleX;

        /// <summary>
        /// Коэффициенты сжимания рабочего стола до нужных размеров рамки HUD в соответсвии с настройками
        /// </summary>
        public double ScaleY;

        /// <summary>
        /// Промежуток по горизонтали между исходной рабочей областью и видимой областью стола после сжимания
        /// </summary>
        public double ScaledGapX { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.PrescaledGapX * this.ScaleX; } }

        /// <summary>
        /// Промежуток по вертикали между исходной рабочей областью и видимой областью стола после сжимания
        /// </summary>
        public double ScaledGapY { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.PrescaledGapY * this.ScaleY; } }

        /// <summary>
        /// Размеры исходной видимой области стола
        /// </summary>
        public Size PrescaledClientAreaSize { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Size(this.PrescaledClientArea.Width, this.PrescaledClientArea.Height); } }

        /// <summary>
        /// Размеры исходного, рабочего стола
        /// </summary>
        public Size PrescaledtAreaSize { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Size(this.PrescaledArea.Width, this.PrescaledArea.Height); } }

        /// <summary>
        /// Размеры рабочей области после сжатия
        /// </summary>
        public Size ScaledClientArea
        {
            // Area minus the scaled gap on each side. For example, width 800 with ScaledGapX 10
            // gives 780. A negative result makes Size throw.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Size(this.Area.Width - this.ScaledGapX * 2, this.Area.Height - this.ScaledGapY * 2); }
        }

        /// <summary>
        /// PrescaledArea minus the gap on every side. For example, Left 0, width 1000 and gap 20
        /// give Left 20 and width 960. A gap above half the width or height gives a negative size,
        /// which Rect rejects.
        /// </summary>
        public Rect PrescaledClientArea { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rect(this.PrescaledArea.Left + this.PrescaledGapX, this.PrescaledArea.Top + this.PrescaledGapY, this.PrescaledArea.Width - this.PrescaledGapX * 2, this.PrescaledArea.Height - this.PrescaledGapY * 2); } }

        public Rect Area
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Scales about the centre of PrescaledArea. For example, Left 0, width 1000 and
                // ScaleX 0.8 give Left 100 and width 800. A scale above 1 extends past the
                // original edges.
                return new Rect(this.PrescaledArea.Left + ((1 - this.ScaleX) / 2) * this.PrescaledArea.Width,
                                this.PrescaledArea.Top + ((1 - this.ScaleY) / 2) * this.PrescaledArea.Height,
                                this.PrescaledArea.Width * this.ScaleX, this.PrescaledArea.Height * this.ScaleY);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(" PrescaledArea = {0};ScaledArea={1};", this.PrescaledArea, this.Area);
        }
    }
}
