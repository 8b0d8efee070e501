/*
 * Lets a rich-text note accept hands dragged in from elsewhere, showing each as an embedded
 * HandView, and tracks whether the note is empty or has been edited. Drops, clicks and key
 * releases set IsDirty, and key releases and inserted hands update IsEmpty, whose change fires
 * IsEmptyChanged. Inserted hands widen the box and its document once their views load, so a hand
 * is never clipped. PlayerInFocus picks whose nickname each new HandView shows.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        /// <summary>
        /// Only ever set to true here; clearing it after a save is left to the caller.
        /// </summary>
        public bool IsDirty = false;

        public static readonly DependencyProperty IsEmptyProperty =
            DependencyProperty.Register("IsEmpty", typeof(bool), typeof(NoteBox), new PropertyMetadata(true, (d, e) =>
            {
                if (e.NewValue != e.OldValue)
                    (d as NoteBox).RaiseIsEmptyChanged();
            }));

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        public static readonly DependencyProperty PlayerInFocusProperty =
            DependencyProperty.Register("PlayerInFocus",
                typeof(PlayerAliasKey),
                typeof(NoteBox),
                new PropertyMetadata(new PlayerAliasKey()));

        public PlayerAliasKey PlayerInFocus
        {
            get => (PlayerAliasKey)GetValue(PlayerInFocusProperty);
            set => SetValue(PlayerInFocusProperty, value);
        }

        public event Action<NoteBox> IsEmptyChanged;

        /// <summary>
        /// Reads the document directly and leaves the IsEmpty property unchanged.
        /// </summary>
        public bool GetIsEmpty()
        {
            return Document.IsEmpty();
        }

        /// <summary>
        /// Refreshes IsEmpty along with the document, so IsEmptyChanged listeners see the new
        /// content's state.
        /// </summary>
        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;
            IsEmpty = doc.IsEmpty();
            return doc;
        }

        public void RaiseIsEmptyChanged()
        {
            IsEmptyChanged?.Invoke(this);
        }

        static NoteBox()
        {
        }

        /// <summary>
        /// Hands can be dropped into the note; clicks and keys mark it as edited.
        /// </summary>
        public NoteBox()
        {
            AllowDrop = true;
            PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            Drop += OnDrop;
            DragOver += OnDragOver;
            KeyUp += NoteBoxOnKeyDown;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Getting this property can change the document: when no top-level Paragraph exists, an
        /// empty one is appended.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                var par = Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (par == null)
                {
                    par = new Paragraph();
                    Document.Blocks.Add(par);
                }

                return par;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var data = e.GetDragData<Hand>();
            if (data != null)
            {
                // The hit-tested position is snapped to a point in the text; moving to the next
                // insertion position may still yield null at the document's end, which InsertHand
                // handles.
                var insertion = GetPositionFromPoint(e.GetPosition(this), true)
                        .GetNextInsertionPosition(LogicalDirection.Forward);
                InsertHand(data, insertion);
                IsDirty = true;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// Three placements: with no position inside a paragraph, the hand goes at the end of
        /// RootPar; inside a paragraph but not within an inline, at that paragraph's end; within an
        /// inline, right after that inline. The first two put an empty run and a line break before
        /// the hand and move the caret into that run, so typing continues above the hand.
        /// </summary>
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            var handView = new HandView(hand, hand.FindPlayer(PlayerInFocus)?.Nickname);
            var newEmptyRun = new Run();
            if (pointer == null || pointer.Paragraph == null)
            {
                RootPar.Inlines.Add(newEmptyRun);
                RootPar.Inlines.Add(new LineBreak());
                RootPar.Inlines.Add(new InlineUIContainer(handView));
                Focus();
                CaretPosition = newEmptyRun.ContentStart;
            }
            else if (pointer != null && pointer.Paragraph != null && !(pointer.Parent is Inline))
            {
                pointer.Paragraph.Inlines.Add(newEmptyRun);
                pointer.Paragraph.Inlines.Add(new LineBreak());
                // InlineCollection.Add wraps a UIElement in an InlineUIContainer itself.
                pointer.Paragraph.Inlines.Add(handView);
                Focus();
                CaretPosition = newEmptyRun.ContentStart;
            }
            else
            {
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline,
                    new InlineUIContainer(handView));
            }

            // The width can only be measured after the view has loaded, so resizing waits for
            // Loaded.
            handView.Loaded += HandView_Loaded;
            handView.MouseEnter += (o, s) =>
            {

            };
            IsEmpty = false;
        }

        private void HandView_Loaded(object sender, RoutedEventArgs e)
        {
            ((HandView)sender).Loaded -= HandView_Loaded;
            AdjustMinWidthToHandViews();
        }

        public void SetCaretAfterFirstBlock()
        {
            // Focus is handed to DispatcherHelper at Input priority, while the caret is set at
            // once.
            DispatcherHelper.Invoke(() => Focus(), System.Windows.Threading.DispatcherPriority.Input);
            if (Document.Blocks.FirstBlock is Paragraph par)
            {
                // Lands after the first inline, or at the paragraph's end when it has none.
                CaretPosition = par.Inlines.FirstInline?.ContentEnd ?? par.ContentEnd;
            }
        }

        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => Focus(), System.Windows.Threading.DispatcherPriority.Input);
            if (Document.Blocks.FirstBlock is Paragraph par)
            {
                if (par.Inlines.FirstInline == null)
                {
                    CaretPosition = par.ContentStart;
                    return;
                }

                CaretPosition = par.Inlines.FirstInline.ElementStart;
            }
        }

        private void NoteBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            IsEmpty = Document.IsEmpty();
            IsDirty = true;
        }

        /// <summary>
        /// Only hand containers directly in RootPar are measured, and MinWidth only ever grows. For
        /// example, with MinWidth 0 and a hand wanting 300, MinWidth becomes 315 (15 of margin), an
        /// unset PageWidth becomes 315, and MaxPageWidth rises to at least 315.
        /// </summary>
        public void AdjustMinWidthToHandViews()
        {
            foreach (var x in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView))
            {
                var handView = x.Child as HandView;
                handView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                this.MinWidth = Math.Max(MinWidth, handView.DesiredSize.Width + 15);
            }

            Document.MinPageWidth = this.MinWidth;

            if (Double.IsNaN(Document.PageWidth))
                Document.PageWidth = this.MinWidth;
            else
                Document.PageWidth = Math.Max(this.MinWidth, Document.PageWidth);

            // Keeps the maximum from falling below the minimum just raised.
            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }
    }
}
