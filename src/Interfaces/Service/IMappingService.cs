/*
 * Declares mapping in both directions. Incoming DTOs become models: categories, category groups,
 * articles, login, live tile, settings and comment HTML. Outgoing models become DTOs: comments,
 * registrations and forum threads. MapNewsItems and MapForumItems return their specific model
 * types, where MapSearchResults returns ArticleItemBase.
 */
using System.Collections.Generic;
using PelriFen.Core.DTO;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Maps the site's DTOs to the app's models and back.
    /// </summary>
    public interface IMappingService
    {
        IEnumerable<Category> MapNewsCategories(IEnumerable<NewsCategoryDto> dtos);
        IEnumerable<Category> MapForumCategories(IEnumerable<ForumCategoryDto> dtos);
        /// <summary>
        /// Takes ArticleItemData, the base of both NewsItemDataDto and ForumItemDataDto, so search
        /// results of either kind can be passed.
        /// </summary>
        IEnumerable<ArticleItemBase> MapSearchResults(IEnumerable<ArticleItemData> dtos);
        IEnumerable<CategoryGroupData> MapForumCategoryGroups(IEnumerable<ForumCategoryGroupDto> dtos);
        IEnumerable<NewsItemData> MapNewsItems(IEnumerable<NewsItemDataDto> dtos);
        IEnumerable<ForumItemData> MapForumItems(IEnumerable<ForumItemDataDto> dtos);
        LoginData MapLoginData(LoginDataDto dto);
        LiveTileData MapLiveTileData(LiveTileDataDto dto);
        SettingsData MapSettingsData(SettingsDataDto dto);
        /// <summary>
        /// Goes from model to DTO, as do MapUserRegistrationDto and MapForumThreadDto.
        /// </summary>
        CommentDto MapCommentDto(CommentData model);
        CommentsHtmlData MapCommentsHtmlDto(CommentsHtmlDto dto);
        UserRegistrationDto MapUserRegistrationDto(UserRegistrationData data);
        ForumThreadDto MapForumThreadDto(ForumThreadData data);
        /// <summary>
        /// The only mapping that turns an outgoing DTO type back into its model, matching
        /// IDataService.EditForumThreadAsync answering with ForumThreadData.
        /// </summary>
        ForumThreadData MapForumThreadData(ForumThreadDto dto);
    }
}
