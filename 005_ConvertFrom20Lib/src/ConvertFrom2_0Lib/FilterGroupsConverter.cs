/*
 * Copies each old filter group, read with the old protobuf model from Config\FilterGroups, field
 * by field into the new FilterGroup type. Each copy is written with the default protobuf model
 * into the new filter group directory.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;

namespace ConvertFrom2_0Lib
{
    public class FilterGroupsConverter
    {
        public void ConvertFilterGroups()
        {
            RefactoredObjectConverter.ConvertAll<Old.FilterGroup>(Environment.CurrentDirectory + "\\Config\\FilterGroups", ".fgroup",
                oldMarker => {
                    var filterGroup = ConvertFilterGroup(oldMarker);
                    // The target file name comes from the converted group itself and sits under
                    // the relative directory for FilterGroup.
                    new SaveLoadObjectProto().SaveObject(Environment.CurrentDirectory + PathsProvider.GetRelativeDir<FilterGroup>() + "\\" + filterGroup.GetFileName(), filterGroup);
                }, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));
        }

        public ZenreVex.Model.FilterGroup ConvertFilterGroup(Old.FilterGroup oldGroup)
        {
            return new ZenreVex.Model.FilterGroup
            {
                Abbreviation = oldGroup.Abbreviation,
                Color = oldGroup.Color,
                Description = oldGroup.Description,
                FilterId = oldGroup.FilterId,
                Id = oldGroup.Id,
                IsBase = oldGroup.IsBase,
                IsWeak = oldGroup.IsWeak,
                Name = oldGroup.Name
            };
        }
    }
}
