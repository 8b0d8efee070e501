/*
 * Writes hands into an XML hand-history file: if the file does not exist yet, it is created with
 * an XML declaration and the first hand's <general> block, and then each hand's <game> element is
 * appended. Any exception is logged and ends the write, and the writer is disposed in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class IPokerArchiveHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteHandsIntoFile(string fileName, IEnumerable<Hand> hands)
        {
            {
                // Only used to tell whether the first hand has been seen, so the header check runs
                // at most once per call.
                Hand lastHand = null;
                StreamWriter sw = null;
                try
                {
                    foreach (var hand in hands)
                    {

                        // An existing file gets no new header; hands are just appended to it.
                        if (lastHand == null && !File.Exists(fileName))
                        {
                            var generalTag = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

                            var generalTagIndex = hand.HHString.IndexOf("<general>", StringComparison.Ordinal);
                            // The end index points just past "</general>", so the substring
                            // includes both tags.
                            var generalEndTagIndex = hand.HHString.IndexOf("</general>", StringComparison.Ordinal) + "</general>".Length;

                            generalTag = generalTag + "\n" + hand.HHString.Substring(generalTagIndex, generalEndTagIndex - generalTagIndex);
                            File.WriteAllText(fileName, generalTag);
                        }
                        lastHand = hand;

                        // Opened after any header write so that File.WriteAllText finishes before
                        // the append stream holds the file; an empty sequence never creates the
                        // file.
                        if (sw == null)
                            sw = File.AppendText(fileName);

                        WtiteHand(sw, hand);
                    }
                }
                catch (Exception ex)
                {
                    // A failure skips the remaining hands, but hands already written stay in the
                    // file.
                    Logger.Main.LogExceptionUnique("In WriteHandsIntoFile", ex, "writehands");
                }
                finally
                {
                    sw?.Dispose();
                }
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WtiteHand(StreamWriter sw, Hand hand)
        {
            {
                // Takes the text from the first "<game gamecode=" through the first "</game>"
                // after it, tags included; WriteLine ends it with a newline.
                var startIndex = hand.HHString.IndexOf("<game gamecode=", StringComparison.Ordinal);
                var endIndex = hand.HHString.IndexOf("</game>", startIndex, StringComparison.Ordinal) + "</game>".Length;

                sw.WriteLine(hand.HHString.Substring(startIndex, endIndex - startIndex));

                return;
            }
        }
    }
}
