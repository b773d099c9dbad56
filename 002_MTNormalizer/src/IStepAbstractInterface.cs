using System;
using System.Collections.Generic;

namespace MT_Normalizer
{
    // Segment Compare
    public interface ICompareSegment { List<string> CompareSegment(string oldfile,string newfile); }
    // ExtractText
    public interface IExtractText { List<List<string>> ExtractText(string file); }
    // Pseudo translation
    public interface IPseudoTranslate { string PseudoTranslate(string file); }
    // Marking color
    public interface IMarkColorInTargetSegment { string MarkColorInTargetSegment(string file); }
    // AlignParallelCorpus
    public interface IAlignParallelCorpus { string AlignParallelCorpus(string sourcefile, string targetfile); }
    // Convert encoding to Unicode
    public interface IConvertFileEncoding { string ConvertFileEncoding(string file); }
    // MT
    public interface IMT { string MT(string file); }
    // Generate Dual language translation metric
    public interface IGenerateDualLanguageTranslation { string GenerateDualLanguageTranslation(string file); }
    // ModifySourceSegment
    public interface IModifySourceSegment { string ModifySourceSegment(string file); }
    // ReplaceTargetSegment
    public interface INormalizeMTTargetSegment { string ReplaceTargetSegment(string file); }
    // SearchTM
    public interface ISearchTM { string SearchTM(string file); }
    // VetContent
    public interface IVetContent { string VetContent(string file); }
}
