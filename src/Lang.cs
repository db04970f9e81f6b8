/*
 * Translates interface phrases, keyed by their Brazilian Portuguese text, into the current
 * language, and reads or writes the chosen language in a launcher.ini file. The public static Code
 * field picks the language, and it starts as "pt-br". S looks a phrase up in the table T; when the
 * whole phrase is not a key, it splits off the longest key that ends in a space and translates the
 * start and the rest separately. Phase does the same for progress lines but leaves the text after
 * the prefix untouched, and F formats the translated phrase. Saved gets the language from an
 * environment variable or the ini file, and SetIni rewrites one key in that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

/// <summary>
/// Interface do launcher, em 8 idiomas: pt-br, en, fr, de, es, it, ja e ko.
/// </summary>
static class Lang
{
    /// <summary>
    /// Codes fixes the order that every other language array follows. Names and PickTitle use
    /// positions 0 to 7 with pt-br at 0, while each row of T starts at "en", so the translation for
    /// Codes[k] sits at position k - 1 of a row. Adding or reordering a language means changing all
    /// of these arrays together. Saved accepts only values found here, compared case-sensitively
    /// through Array.IndexOf. The Index property maps Code to its position and falls back to 0
    /// (pt-br) when Code is not listed: Code = "EN" gives IndexOf -1, and Math.Max turns that into
    /// 0.
    /// </summary>
    public static readonly string[] Codes =
        { "pt-br", "en", "fr", "de", "es", "it", "ja", "ko" };

    /// <summary>
    /// Entry k is the display name of Codes[k], written in that language itself, so the list reads
    /// the same whatever Code is set to. None of these strings is a key of T, so S would return
    /// each one unchanged. The array must keep the same length (eight) and the same order as Codes,
    /// because a position found in Codes is used as an index here.
    /// </summary>
    public static readonly string[] Names =
        { "PORTUGUÊS (BR)", "ENGLISH", "FRANÇAIS", "DEUTSCH", "ESPAÑOL", "ITALIANO", "日本語", "한국어" };

    /// <summary>
    /// One picker title per language, in Codes order, with Portuguese at position 0. Because
    /// Portuguese is included, indexing with Index needs no shift: Code "de" gives Index 3, and
    /// PickTitle[3] is "SPRACHE WÄHLEN". The same language sits at position 2 in each row of T,
    /// which leaves Portuguese out. Mixing up the two schemes shows the neighbouring language;
    /// using Index - 1 here with Code "pt-br" would even ask for position -1 and throw. Like Names,
    /// these titles are not keys of T.
    /// </summary>
    public static readonly string[] PickTitle =
        { "ESCOLHA O IDIOMA", "CHOOSE YOUR LANGUAGE", "CHOISISSEZ LA LANGUE",
          "SPRACHE WÄHLEN", "ELIGE EL IDIOMA", "SCEGLI LA LINGUA", "言語を選択", "언어 선택" };

    /// <summary>O idioma em uso (um dos Codes).</summary>
    public static string Code = "pt-br";

    /// <summary>Posicao no Codes, 0 a 7.</summary>
    public static int Index { get { return Math.Max(0, Array.IndexOf(Codes, Code)); } }

    // Frase em PT-BR, na ordem dos Codes a partir do ingles. Chave SEMPRE em PT-BR:
    // trocar a chave troca a traducao toda. Falta traducao, cai no portugues.
    static readonly Dictionary<string, string[]> T = new Dictionary<string, string[]>(StringComparer.Ordinal)
    {
        // Barra e botoes comuns.
        { "SAIR",     new[] { "EXIT", "QUITTER", "BEENDEN", "SALIR", "ESCI", "終了", "종료" } },
        { "VOLTAR",   new[] { "BACK", "RETOUR", "ZURÜCK", "VOLVER", "INDIETRO", "戻る", "뒤로" } },
        // Menus.
        { "GRÁFICOS",    new[] { "GRAPHICS", "GRAPHISMES", "GRAFIK", "GRÁFICOS", "GRAFICA", "グラフィック", "그래픽" } },
        { "SOM",         new[] { "SOUND", "SON", "TON", "SONIDO", "AUDIO", "サウンド", "사운드" } },
        { "ANIMAÇÕES",   new[] { "ANIMATIONS", "ANIMATIONS", "ANIMATIONEN", "ANIMACIONES", "ANIMAZIONI", "アニメーション", "애니메이션" } },
        { "SOM ATIVADO",     new[] { "SOUND ON", "SON ACTIVÉ", "TON AN", "SONIDO ACTIVADO", "AUDIO ATTIVO", "サウンド オン", "사운드 켜짐" } },
        { "SOM DESATIVADO",  new[] { "SOUND OFF", "SON DÉSACTIVÉ", "TON AUS", "SONIDO DESACTIVADO", "AUDIO DISATTIVATO", "サウンド オフ", "사운드 꺼짐" } },
        { "MOVIMENTO REDUZIDO", new[] { "REDUCED MOTION", "MOUVEMENT RÉDUIT", "WENIGER BEWEGUNG", "MOVIMIENTO REDUCIDO", "MOVIMENTO RIDOTTO", "動きを減らす", "움직임 줄이기" } },
        { "ANIMAÇÕES SUAVES",   new[] { "SMOOTH ANIMATIONS", "ANIMATIONS FLUIDES", "FLÜSSIGE ANIMATIONEN", "ANIMACIONES SUAVES", "ANIMAZIONI FLUIDE", "なめらかなアニメーション", "부드러운 애니메이션" } },
        // Acoes.
        { "JOGAR",      new[] { "PLAY", "JOUER", "SPIELEN", "JUGAR", "GIOCA", "プレイ", "플레이" } },
        { "Jogar",      new[] { "Play", "Jouer", "Spielen", "Jugar", "Gioca", "プレイ", "플레이" } },
        { "ABRIR PASTA", new[] { "OPEN FOLDER", "OUVRIR LE DOSSIER", "ORDNER ÖFFNEN", "ABRIR CARPETA", "APRI CARTELLA", "フォルダーを開く", "폴더 열기" } },
        { "ATUALIZAR",  new[] { "UPDATE", "METTRE À JOUR", "AKTUALISIEREN", "ACTUALIZAR", "AGGIORNA", "アップデート", "업데이트" } },
        // Manuais.
        { "MANUAL",     new[] { "MANUAL", "MANUEL", "ANLEITUNG", "MANUAL", "MANUALE", "説明書", "설명서" } },
        { "CAPA",       new[] { "COVER", "JAQUETTE", "COVER", "PORTADA", "COPERTINA", "ジャケット", "표지" } },
        // Dicas pontuais (minidica ao lado de cada botao).
        { "Ativar ou silenciar som do launcher",
            new[] { "Turn the launcher's sound on or off",
                    "Activer ou couper le son du launcher",
                    "Launcher-Ton an/aus",
                    "Activar o silenciar el sonido del launcher",
                    "Attiva o disattiva l'audio del launcher",
                    "ランチャーの音のオン/オフ",
                    "런처 소리 켜기/끄기" } },
        { "Clique para alternar a opção",
            new[] { "Click to change the option",
                    "Cliquez pour changer l'option",
                    "Klicken, um die Option zu ändern",
                    "Haz clic para cambiar la opción",
                    "Clicca per cambiare l'opzione",
                    "クリックで切り替え",
                    "클릭하여 변경" } },
        // Barra principal e cards do jogo.
        { "ATUALIZANDO…",       new[] { "UPDATING…", "MISE À JOUR…", "AKTUALISIERE…", "ACTUALIZANDO…", "AGGIORNAMENTO…", "アップデート中…", "업데이트 중…" } },
        { "ATUALIZAR PARA {0}", new[] { "UPDATE TO {0}", "METTRE À JOUR VERS {0}", "AUF {0} AKTUALISIEREN", "ACTUALIZAR A {0}", "AGGIORNA A {0}", "{0} にアップデート", "{0}(으)로 업데이트" } },
        { "PRÉVIA VISUAL  /  INICIALIZAÇÃO DESABILITADA",
            new[] { "VISUAL PREVIEW  /  LAUNCH DISABLED",
                    "APERÇU VISUEL  /  LANCEMENT DÉSACTIVÉ",
                    "VORSCHAU  /  START DEAKTIVIERT",
                    "VISTA PREVIA  /  INICIO DESACTIVADO",
                    "ANTEPRIMA  /  AVVIO DISATTIVATO",
                    "プレビュー  /  起動は無効",
                    "미리보기  /  실행 비활성화" } },
        { "INSTALAÇÃO LOCAL",
            new[] { "LOCAL INSTALLATION", "INSTALLATION LOCALE", "LOKALE INSTALLATION", "INSTALACIÓN LOCAL", "INSTALLAZIONE LOCALE", "ローカル インストール", "로컬 설치" } },
        { "ATUALIZAÇÃO {0} DISPONÍVEL",
            new[] { "UPDATE {0} AVAILABLE", "MISE À JOUR {0} DISPONIBLE", "UPDATE {0} VERFÜGBAR", "ACTUALIZACIÓN {0} DISPONIBLE", "AGGIORNAMENTO {0} DISPONIBILE", "アップデート {0} があります", "업데이트 {0} 사용 가능" } },
        { "FECHE O JOGO ANTES DE ATUALIZAR",
            new[] { "CLOSE THE GAME BEFORE UPDATING", "FERMEZ LE JEU AVANT LA MISE À JOUR", "SPIEL VOR DEM UPDATE SCHLIESSEN", "CIERRA EL JUEGO ANTES DE ACTUALIZAR", "CHIUDI IL GIOCO PRIMA DI AGGIORNARE", "アップデート前にゲームを閉じてください", "업데이트 전에 게임을 닫으세요" } },
        { "ATUALIZADO PARA {0}: REINICIANDO",
            new[] { "UPDATED TO {0}: RESTARTING", "MIS À JOUR VERS {0} : REDÉMARRAGE", "AUF {0} AKTUALISIERT: NEUSTART", "ACTUALIZADO A {0}: REINICIANDO", "AGGIORNATO A {0}: RIAVVIO", "{0} に更新しました: 再起動中", "{0}(으)로 업데이트됨: 다시 시작 중" } },
        { "JOGO ENCERRADO",
            new[] { "GAME CLOSED", "JEU FERMÉ", "SPIEL BEENDET", "JUEGO CERRADO", "GIOCO CHIUSO", "ゲーム終了", "게임 종료됨" } },
        { "OPERAÇÃO INICIADA",
            new[] { "OPERATION STARTED", "OPÉRATION LANCÉE", "OPERATION GESTARTET", "OPERACIÓN INICIADA", "OPERAZIONE AVVIATA", "作戦開始", "작전 개시" } },
        // Cartao direito: dica de idioma e botao do launcher.
        { "AJUSTES",   new[] { "LAUNCHER", "RÉGLAGES", "LAUNCHER-", "AJUSTES", "IMPOSTAZIONI", "ランチャー", "런처" } },
        { "DO LAUNCHER", new[] { "SETTINGS", "DU LAUNCHER", "EINSTELLUNGEN", "DEL LAUNCHER", "DEL LAUNCHER", "設定", "설정" } },
        { "CENTRAL",   new[] { "OPERATIONS", "CENTRE", "EINSATZ-", "CENTRAL", "CENTRALE", "作戦", "작전" } },
        { "DE OPERAÇÕES", new[] { "CENTER", "D'OPÉRATIONS", "ZENTRALE", "DE OPERACIONES", "OPERATIVA", "司令室", "사령실" } },
        { "STATUS DO SISTEMA",
            new[] { "SYSTEM STATUS", "ÉTAT DU SYSTÈME", "SYSTEMSTATUS", "ESTADO DEL SISTEMA", "STATO DEL SISTEMA", "システム状態", "시스템 상태" } },
        { "PRONTO PARA JOGAR",
            new[] { "READY TO PLAY", "PRÊT À JOUER", "BEREIT ZUM SPIELEN", "LISTO PARA JUGAR", "PRONTO A GIOCARE", "プレイ準備完了", "플레이 준비 완료" } },
        { "VERIFICANDO ATUALIZAÇÕES",
            new[] { "CHECKING FOR UPDATES", "RECHERCHE DE MISES À JOUR", "SUCHE NACH UPDATES", "BUSCANDO ACTUALIZACIONES", "RICERCA AGGIORNAMENTI", "アップデートを確認中", "업데이트 확인 중" } },
        { "ATUALIZAÇÃO {0}",  new[] { "UPDATE {0}", "MISE À JOUR {0}", "UPDATE {0}", "ACTUALIZACIÓN {0}", "AGGIORNAMENTO {0}", "アップデート {0}", "업데이트 {0}" } },
        { "ATUALIZANDO",      new[] { "UPDATING", "MISE À JOUR", "AKTUALISIERE", "ACTUALIZANDO", "AGGIORNAMENTO", "アップデート中", "업데이트 중" } },
        { "JOGO EM EXECUÇÃO",    new[] { "GAME RUNNING", "JEU EN COURS", "SPIEL LÄUFT", "JUEGO EN CURSO", "GIOCO IN CORSO", "ゲーム実行中", "게임 실행 중" } },
        { "MODO PRÉVIA",         new[] { "PREVIEW MODE", "MODE APERÇU", "VORSCHAUMODUS", "MODO VISTA PREVIA", "MODALITÀ ANTEPRIMA", "プレビューモード", "미리보기 모드" } },
        { "NÃO INSTALADO",       new[] { "NOT INSTALLED", "NON INSTALLÉ", "NICHT INSTALLIERT", "NO INSTALADO", "NON INSTALLATO", "未インストール", "설치되지 않음" } },
        { "EDIÇÃO",              new[] { "EDITION", "ÉDITION", "EDITION", "EDICIÓN", "EDIZIONE", "エディション", "에디션" } },
        // Card do jogo e dica do botao Play.
        { "Nenhuma instalação validada nesta prévia.", new[] { "No validated installation in this preview.", "Aucune installation validée dans cet aperçu.", "Keine geprüfte Installation in dieser Vorschau.", "Ninguna instalación validada en esta vista previa.", "Nessuna installazione verificata in questa anteprima.", "このプレビューには確認済みのインストールがありません。", "이 미리보기에는 확인된 설치가 없습니다." } },
        { "Discos e perfil vinculados à instalação local.", new[] { "Discs and profile tied to this installation.", "Disques et profil liés à cette installation.", "Discs und Profil gehören zu dieser Installation.", "Discos y perfil vinculados a esta instalación.", "Dischi e profilo legati a questa installazione.", "ディスクとプロファイルはこのインストール専用です。", "디스크와 프로필이 이 설치에 연결되어 있습니다." } },
        { "RENDERIZADOR",                     new[] { "RENDERER", "RENDU", "RENDERER", "RENDERIZADOR", "RENDERER", "レンダラー", "렌더러" } },
        { "INICIALIZAÇÃO BLOQUEADA", new[] { "LAUNCH LOCKED", "LANCEMENT BLOQUÉ", "START GESPERRT", "INICIO BLOQUEADO", "AVVIO BLOCCATO", "起動ロック中", "실행 잠김" } },
        { "PRONTO PARA INICIAR", new[] { "READY TO START", "PRÊT À DÉMARRER", "STARTBEREIT", "LISTO PARA INICIAR", "PRONTO ALL'AVVIO", "起動準備完了", "시작 준비 완료" } },
        { "Disponível após validação da instalação.", new[] { "Available once the installation is validated.", "Disponible après validation de l'installation.", "Verfügbar nach Prüfung der Installation.", "Disponible tras validar la instalación.", "Disponibile dopo la verifica dell'installazione.", "インストール確認後に利用できます。", "설치 확인 후 사용할 수 있습니다." } },
        { "Use o botão Play ao lado da capa.", new[] { "Use the Play button next to the cover.", "Utilisez le bouton Play à côté de la jaquette.", "Nutze die Play-Taste neben dem Cover.", "Usa el botón Play junto a la portada.", "Usa il pulsante Play accanto alla copertina.", "ジャケット横の再生ボタンで開始します。", "표지 옆의 재생 버튼을 누르세요." } },
        // Page GRAFICOS do menu.
        { "Aplicados ao iniciar. O preset vale para o jogo inteiro, como no menu.",
            new[] { "Applied at launch. A preset covers the whole game, as in the menu.",
                    "Appliqués au lancement. Le préréglage vaut pour tout le jeu, comme dans le menu.",
                    "Beim Start übernommen. Ein Preset gilt für das ganze Spiel, wie im Menü.",
                    "Se aplican al iniciar. El preset vale para todo el juego, como en el menú.",
                    "Applicate all'avvio. Il preset vale per tutto il gioco, come nel menu.",
                    "起動時に適用。プリセットはメニューと同じくゲーム全体に適用されます。",
                    "실행 시 적용됩니다. 프리셋은 메뉴처럼 게임 전체에 적용됩니다." } },
        { "MSAA 2x: o dobro de pixels, sem MSAA. 8x: 4x MSAA + o dobro de pixels (beta).",
            new[] { "MSAA 2x: twice the pixels, no MSAA. 8x: 4x MSAA + twice the pixels (beta).",
                    "MSAA 2x : deux fois plus de pixels, sans MSAA. 8x : 4x MSAA + deux fois plus de pixels (bêta).",
                    "MSAA 2x: doppelte Pixel, ohne MSAA. 8x: 4x MSAA + doppelte Pixel (Beta).",
                    "MSAA 2x: el doble de píxeles, sin MSAA. 8x: 4x MSAA + el doble de píxeles (beta).",
                    "MSAA 2x: il doppio dei pixel, senza MSAA. 8x: 4x MSAA + il doppio dei pixel (beta).",
                    "MSAA 2x: 2倍のピクセル（MSAAなし）。8x: 4x MSAA + 2倍のピクセル（ベータ）。",
                    "MSAA 2x: 픽셀 2배, MSAA 없음. 8x: 4x MSAA + 픽셀 2배 (베타)." } },
        // Dicas da pagina SOBRE.
        { "ARQUIVOS", new[] { "FILES", "FICHIERS", "DATEIEN", "ARCHIVOS", "FILE", "ファイル", "파일" } },
        { "01   Discos da edição",   new[] { "01   The edition's discs", "01   Disques de l'édition", "01   Discs der Edition", "01   Discos de la edición", "01   Dischi dell'edizione", "01   エディションのディスク", "01   에디션 디스크" } },
        { "02   Perfil e saves isolados", new[] { "02   Separate profile and saves", "02   Profil et sauvegardes séparés", "02   Eigenes Profil und Spielstände", "02   Perfil y partidas aparte", "02   Profilo e salvataggi separati", "02   独立したプロファイルとセーブ", "02   독립된 프로필과 세이브" } },
        { "03   Recursos locais",     new[] { "03   Local resources", "03   Ressources locales", "03   Lokale Ressourcen", "03   Recursos locales", "03   Risorse locali", "03   ローカルリソース", "03   로컬 리소스" } },
        { "Disponível após instalação validada.", new[] { "Available after a validated installation.", "Disponible après une installation validée.", "Verfügbar nach geprüfter Installation.", "Disponible tras una instalación validada.", "Disponibile dopo un'installazione verificata.", "確認済みインストール後に利用できます。", "확인된 설치 후 사용할 수 있습니다." } },
        { "Pasta independente da instalação.", new[] { "A folder of this installation alone.", "Un dossier propre à cette installation.", "Ein eigener Ordner dieser Installation.", "Una carpeta propia de esta instalación.", "Una cartella propria di questa installazione.", "このインストール専用のフォルダーです。", "이 설치 전용 폴더입니다." } },
        { "CAPA / MANUAL",   new[] { "COVER / MANUAL", "JAQUETTE / MANUEL", "COVER / ANLEITUNG", "PORTADA / MANUAL", "COPERTINA / MANUALE", "ジャケット / 説明書", "표지 / 설명서" } },
        // Idioma e som.
        { "O idioma vale para o launcher e para o jogo. A região vem dos seus discos.",
            new[] { "The language applies to the launcher and the game. The region comes from your discs.",
                    "La langue s'applique au launcher et au jeu. La région vient de vos disques.",
                    "Die Sprache gilt für Launcher und Spiel. Die Region kommt von deinen Discs.",
                    "El idioma vale para el launcher y el juego. La región viene de tus discos.",
                    "La lingua vale per il launcher e il gioco. La regione viene dai tuoi dischi.",
                    "言語はランチャーとゲームに適用されます。地域はお使いのディスクで決まります。",
                    "언어는 런처와 게임에 적용됩니다. 지역은 디스크에 따라 정해집니다." } },
        { "SOM DO LAUNCHER",
            new[] { "LAUNCHER SOUND", "SON DU LAUNCHER", "LAUNCHER-TON", "SONIDO DEL LAUNCHER", "AUDIO DEL LAUNCHER", "ランチャーのサウンド", "런처 사운드" } },
        { "Ativa os sons locais de navegação e seleção.",
            new[] { "Turns on the navigation and selection sounds.",
                    "Active les sons de navigation et de sélection.",
                    "Schaltet Navigations- und Auswahltöne ein.",
                    "Activa los sonidos de navegación y selección.",
                    "Attiva i suoni di navigazione e selezione.",
                    "ナビゲーションと選択の効果音をオンにします。",
                    "탐색 및 선택 효과음을 켭니다." } },
        { "O volume do jogo permanece independente.",
            new[] { "The game's volume stays separate.",
                    "Le volume du jeu reste indépendant.",
                    "Die Spiellautstärke bleibt unabhängig.",
                    "El volumen del juego es independiente.",
                    "Il volume del gioco resta separato.",
                    "ゲームの音量は別に設定されます。",
                    "게임 볼륨은 별도로 유지됩니다." } },
        // Acessibilidade.
        { "Controle das transições e efeitos da interface.",
            new[] { "Control of the interface's transitions and effects.",
                    "Contrôle des transitions et effets de l'interface.",
                    "Steuerung der Übergänge und Effekte.",
                    "Control de las transiciones y efectos.",
                    "Controllo di transizioni ed effetti.",
                    "画面切り替えとエフェクトの設定です。",
                    "화면 전환과 효과를 설정합니다." } },
        { "Reduza o movimento para uma interface estática.",
            new[] { "Reduce motion for a still interface.",
                    "Réduisez le mouvement pour une interface fixe.",
                    "Weniger Bewegung für eine ruhige Oberfläche.",
                    "Reduce el movimiento para una interfaz estática.",
                    "Riduci il movimento per un'interfaccia statica.",
                    "動きを減らして静止した画面にします。",
                    "움직임을 줄여 정적인 화면으로 만듭니다." } },
        // Aviso de conteudo.
        { "Projeto de fãs, não oficial.",
            new[] { "Fan project, unofficial.",
                    "Projet de fans, non officiel.",
                    "Fanprojekt, inoffiziell.",
                    "Proyecto de fans, no oficial.",
                    "Progetto di fan, non ufficiale.",
                    "非公式のファンプロジェクトです。",
                    "비공식 팬 프로젝트입니다." } },
        { "Marcas e artes de seus respectivos titulares.",
            new[] { "Trademarks and art belong to their owners.",
                    "Marques et illustrations à leurs détenteurs.",
                    "Marken und Artwork gehören ihren Inhabern.",
                    "Marcas y arte de sus respectivos titulares.",
                    "Marchi e immagini dei rispettivi titolari.",
                    "商標とアートは各権利者に帰属します。",
                    "상표와 아트는 각 권리자에게 있습니다." } },
        { "Atribuições e licenças acompanham o pacote.",
            new[] { "Credits and licenses ship with the package.",
                    "Crédits et licences sont fournis avec le paquet.",
                    "Credits und Lizenzen liegen dem Paket bei.",
                    "Créditos y licencias acompañan al paquete.",
                    "Crediti e licenze sono inclusi nel pacchetto.",
                    "クレジットとライセンスは同梱されています。",
                    "크레딧과 라이선스가 함께 제공됩니다." } },
        // Linhas da pagina VIDEO.
        { "PRESET GRÁFICO",       new[] { "GRAPHICS PRESET", "PRÉRÉGLAGE GRAPHIQUE", "GRAFIK-PRESET", "PRESET GRÁFICO", "PRESET GRAFICO", "グラフィックプリセット", "그래픽 프리셋" } },
        { "RESOLUÇÃO INTERNA",    new[] { "INTERNAL RESOLUTION", "RÉSOLUTION INTERNE", "INTERNE AUFLÖSUNG", "RESOLUCIÓN INTERNA", "RISOLUZIONE INTERNA", "内部解像度", "내부 해상도" } },
        { "ANISOTRÓPICO",         new[] { "ANISOTROPIC", "ANISOTROPE", "ANISOTROP", "ANISOTRÓPICO", "ANISOTROPICO", "異方性", "이방성" } },
        { "QUADROS",              new[] { "FRAME RATE", "IMAGES/S", "BILDRATE", "FOTOGRAMAS", "FOTOGRAMMI", "フレームレート", "프레임" } },
        { "JANELA DO JOGO",       new[] { "GAME WINDOW", "FENÊTRE DU JEU", "SPIELFENSTER", "VENTANA DEL JUEGO", "FINESTRA DEL GIOCO", "ゲームウィンドウ", "게임 창" } },
        { "SHADERS ANTECIPADOS",  new[] { "PRECOMPILED SHADERS", "SHADERS ANTICIPÉS", "VORAB-SHADER", "SHADERS ANTICIPADOS", "SHADER ANTICIPATI", "シェーダー事前準備", "셰이더 사전 컴파일" } },
        { "TEXTURAS HD / CACHE",  new[] { "HD TEXTURES / CACHE", "TEXTURES HD / CACHE", "HD-TEXTUREN / CACHE", "TEXTURAS HD / CACHÉ", "TEXTURE HD / CACHE", "HDテクスチャ / キャッシュ", "HD 텍스처 / 캐시" } },
        { "PROPORÇÃO",            new[] { "ASPECT RATIO", "FORMAT", "SEITENVERHÄLTNIS", "PROPORCIÓN", "PROPORZIONI", "アスペクト比", "화면 비율" } },
        { "JANELA",               new[] { "WINDOW", "FENÊTRE", "FENSTER", "VENTANA", "FINESTRA", "ウィンドウ", "창" } },
        { "NATIVO / 30",          new[] { "NATIVE / 30", "NATIF / 30", "NATIV / 30", "NATIVO / 30", "NATIVO / 30", "ネイティブ / 30", "네이티브 / 30" } },
        { "TELA CHEIA",           new[] { "FULLSCREEN", "PLEIN ÉCRAN", "VOLLBILD", "PANTALLA COMPLETA", "SCHERMO INTERO", "フルスクリーン", "전체 화면" } },
        { "Vale para o launcher e para o jogo. Dá para trocar depois em Configurações.",
            new[] { "Applies to the launcher and the game. You can change it later in Settings.",
                    "S'applique au launcher et au jeu. Modifiable ensuite dans les Paramètres.",
                    "Gilt für Launcher und Spiel. Später in den Einstellungen änderbar.",
                    "Vale para el launcher y el juego. Puedes cambiarlo luego en Ajustes.",
                    "Vale per il launcher e il gioco. Puoi cambiarla poi nelle Impostazioni.",
                    "ランチャーとゲームに適用されます。後から設定で変更できます。",
                    "런처와 게임에 적용됩니다. 나중에 설정에서 바꿀 수 있습니다." } },
        // Radar de atualizacoes: verificar na rede e instalar.
        { "VERIFICAR", new[] { "CHECK", "VÉRIFIER", "PRÜFEN", "BUSCAR", "VERIFICA", "確認", "확인" } },
        { "NENHUMA ATUALIZAÇÃO NOVA", new[] { "NO NEW UPDATE", "AUCUNE NOUVELLE MISE À JOUR", "KEIN NEUES UPDATE", "NO HAY ACTUALIZACIONES NUEVAS", "NESSUN NUOVO AGGIORNAMENTO", "新しいアップデートはありません", "새 업데이트 없음" } },
        { "Baixando ",       new[] { "Downloading ", "Téléchargement de ", "Lade ", "Descargando ", "Download di ", "ダウンロード中 ", "다운로드 중 " } },
        { "Instalando ",     new[] { "Installing ", "Installation de ", "Installiere ", "Instalando ", "Installazione di ", "インストール中 ", "설치 중 " } },
        { "Atualizado para ", new[] { "Updated to ", "Mis à jour vers ", "Aktualisiert auf ", "Actualizado a ", "Aggiornato a ", "更新済み: ", "업데이트됨: " } },
        // INSTALAR / IMPORTAR.
        { "ABRIR O LAUNCHER  ›",
            new[] { "OPEN THE LAUNCHER  ›", "OUVRIR LE LAUNCHER  ›", "LAUNCHER ÖFFNEN  ›", "ABRIR EL LAUNCHER  ›", "APRI IL LAUNCHER  ›", "ランチャーを開く  ›", "런처 열기  ›" } },
        { "ALTERAR",                 new[] { "CHANGE", "MODIFIER", "ÄNDERN", "CAMBIAR", "CAMBIA", "変更", "변경" } },
        { "Abra o launcher pela pasta onde o jogo foi instalado.",
            new[] { "Open the launcher from the folder the game was installed to.",
                    "Ouvrez le launcher depuis le dossier d'installation du jeu.",
                    "Öffne den Launcher im Installationsordner des Spiels.",
                    "Abre el launcher desde la carpeta donde se instaló el juego.",
                    "Apri il launcher dalla cartella in cui è installato il gioco.",
                    "ゲームをインストールしたフォルダーからランチャーを開いてください。",
                    "게임을 설치한 폴더에서 런처를 여세요." } },
        // Instalar jogo.
        { "América do Norte", new[] { "North America", "Amérique du Nord", "Nordamerika", "Norteamérica", "Nord America", "北米", "북미" } },
        { "Arraste as ISOs para a janela ou use PROCURAR. O par é achado sozinho.",
            new[] { "Drag the ISOs onto the window or use BROWSE. The pair is found on its own.",
                    "Glissez les ISO dans la fenêtre ou utilisez PARCOURIR. La paire est trouvée seule.",
                    "ISOs ins Fenster ziehen oder DURCHSUCHEN nutzen. Das Paar wird selbst gefunden.",
                    "Arrastra las ISO a la ventana o usa EXAMINAR. El par se encuentra solo.",
                    "Trascina le ISO nella finestra o usa SFOGLIA. La coppia viene trovata da sola.",
                    "ISOをウィンドウにドラッグするか「参照」を使います。2枚目は自動で見つかります。",
                    "ISO를 창에 끌어 놓거나 찾아보기를 누르세요. 짝은 자동으로 찾습니다." } },
        { "Atalho: ", new[] { "Shortcut: ", "Raccourci : ", "Verknüpfung: ", "Acceso directo: ", "Collegamento: ", "ショートカット: ", "바로 가기: " } },
        { " Atalho criado na Área de Trabalho.",
            new[] { " Shortcut created on the Desktop.", " Raccourci créé sur le Bureau.", " Verknüpfung auf dem Desktop erstellt.", " Acceso directo creado en el Escritorio.", " Collegamento creato sul Desktop.", " デスクトップにショートカットを作成しました。", " 바탕 화면에 바로 가기를 만들었습니다." } },
        { "CANCELAR", new[] { "CANCEL", "ANNULER", "ABBRECHEN", "CANCELAR", "ANNULLA", "キャンセル", "취소" } },
        { "CENTRAL DE OPERAÇÕES", new[] { "OPERATIONS CENTER", "CENTRE D'OPÉRATIONS", "EINSATZZENTRALE", "CENTRAL DE OPERACIONES", "CENTRALE OPERATIVA", "作戦司令室", "작전 사령실" } },
        { "Cada arquivo é conferido por SHA-256 enquanto é copiado. Nada fora da pasta nova é alterado.",
            new[] { "Every file is checked by SHA-256 as it is copied. Nothing outside the new folder is changed.",
                    "Chaque fichier est vérifié par SHA-256 pendant la copie. Rien hors du nouveau dossier n'est modifié.",
                    "Jede Datei wird beim Kopieren per SHA-256 geprüft. Außerhalb des neuen Ordners ändert sich nichts.",
                    "Cada archivo se verifica por SHA-256 al copiarse. Nada fuera de la carpeta nueva se modifica.",
                    "Ogni file è verificato con SHA-256 durante la copia. Nulla fuori dalla nuova cartella viene modificato.",
                    "各ファイルはコピー中にSHA-256で検証されます。新しいフォルダー以外は変更されません。",
                    "모든 파일은 복사하면서 SHA-256으로 확인합니다. 새 폴더 밖은 바꾸지 않습니다." } },
        { "Cancelando…", new[] { "Cancelling…", "Annulation…", "Abbrechen…", "Cancelando…", "Annullamento…", "キャンセル中…", "취소하는 중…" } },
        { "Cancelar a instalação em andamento?",
            new[] { "Cancel the installation in progress?", "Annuler l'installation en cours ?", "Laufende Installation abbrechen?", "¿Cancelar la instalación en curso?", "Annullare l'installazione in corso?", "進行中のインストールをキャンセルしますか？", "진행 중인 설치를 취소할까요?" } },
        { "Coreia", new[] { "Korea", "Corée", "Korea", "Corea", "Corea", "韓国", "한국" } },
        { "Criar atalho na Área de Trabalho", new[] { "Create a Desktop shortcut", "Créer un raccourci sur le Bureau", "Desktop-Verknüpfung erstellen", "Crear acceso directo en el Escritorio", "Crea collegamento sul Desktop", "デスクトップにショートカットを作成", "바탕 화면에 바로 가기 만들기" } },
        { "DESTINO (pasta nova)", new[] { "DESTINATION (new folder)", "DESTINATION (nouveau dossier)", "ZIEL (neuer Ordner)", "DESTINO (carpeta nueva)", "DESTINAZIONE (nuova cartella)", "インストール先（新しいフォルダー）", "설치 위치 (새 폴더)" } },
        { "DESTINO",  new[] { "DESTINATION", "DESTINATION", "ZIEL", "DESTINO", "DESTINAZIONE", "インストール先", "설치 위치" } },
        { "DISCO 1",  new[] { "DISC 1", "DISQUE 1", "DISC 1", "DISCO 1", "DISCO 1", "ディスク1", "디스크 1" } },
        { "DISCO 2",  new[] { "DISC 2", "DISQUE 2", "DISC 2", "DISCO 2", "DISCO 2", "ディスク2", "디스크 2" } },
        { "DISCOS",   new[] { "DISCS", "DISQUES", "DISCS", "DISCOS", "DISCHI", "ディスク", "디스크" } },
        { "Disco 1",  new[] { "Disc 1", "Disque 1", "Disc 1", "Disco 1", "Disco 1", "ディスク1", "디스크 1" } },
        { "Disco 2",  new[] { "Disc 2", "Disque 2", "Disc 2", "Disco 2", "Disco 2", "ディスク2", "디스크 2" } },
        { " · disco ", new[] { " · disc ", " · disque ", " · Disc ", " · disco ", " · disco ", " · ディスク", " · 디스크 " } },
        { "EM OPERAÇÃO…",
            new[] { "IN OPERATION…", "EN OPÉRATION…", "IM EINSATZ…", "EN OPERACIÓN…", "IN OPERAZIONE…", "作戦中…", "작전 중…" } },
        { "Edição ",                new[] { "Edition ", "Édition ", "Edition ", "Edición ", "Edizione ", "エディション ", "에디션 " } },
        { "Edição detectada: ", new[] { "Edition found: ", "Édition détectée : ", "Erkannte Edition: ", "Edición detectada: ", "Edizione rilevata: ", "検出したエディション: ", "감지된 에디션: " } },
        { " (confirmada pelo hash na instalação)", new[] { " (confirmed by hash during installation)", " (confirmée par hash à l'installation)", " (per Hash bei der Installation bestätigt)", " (confirmada por hash en la instalación)", " (confermata dall'hash durante l'installazione)", "（インストール時にハッシュで確認）", " (설치 중 해시로 확인)" } },
        { " instalada em:", new[] { " installed in:", " installée dans :", " installiert in:", " instalada en:", " installata in:", " のインストール先:", " 설치 위치:" } },
        { "Em operação. O launcher volta quando o jogo fechar.",
            new[] { "In operation. The launcher returns when the game closes.", "En opération. Le launcher revient à la fermeture du jeu.", "Im Einsatz. Der Launcher kehrt zurück, wenn das Spiel endet.", "En operación. El launcher vuelve al cerrar el juego.", "In operazione. Il launcher torna alla chiusura del gioco.", "作戦中。ゲームを閉じるとランチャーに戻ります。", "작전 중. 게임을 닫으면 런처로 돌아옵니다." } },
        { "Escolha os dois discos", new[] { "Choose both discs", "Choisissez les deux disques", "Wähle beide Discs", "Elige los dos discos", "Scegli i due dischi", "2枚のディスクを選んでください", "디스크 두 장을 고르세요" } },
        { "Europa",      new[] { "Europe", "Europe", "Europa", "Europa", "Europa", "ヨーロッパ", "유럽" } },
        { "FECHAR",      new[] { "CLOSE", "FERMER", "SCHLIESSEN", "CERRAR", "CHIUDI", "閉じる", "닫기" } },
        { "IDIOMA",      new[] { "LANGUAGE", "LANGUE", "SPRACHE", "IDIOMA", "LINGUA", "言語", "언어" } },
        { "INSTALAR  ›", new[] { "INSTALL  ›", "INSTALLER  ›", "INSTALLIEREN  ›", "INSTALAR  ›", "INSTALLA  ›", "インストール  ›", "설치  ›" } },
        { "INSTALAÇÃO NÃO ENCONTRADA", new[] { "INSTALLATION NOT FOUND", "INSTALLATION INTROUVABLE", "INSTALLATION NICHT GEFUNDEN", "INSTALACIÓN NO ENCONTRADA", "INSTALLAZIONE NON TROVATA", "インストールが見つかりません", "설치를 찾을 수 없음" } },
        { "INSTALAÇÃO", new[] { "INSTALLATION", "INSTALLATION", "INSTALLATION", "INSTALACIÓN", "INSTALLAZIONE", "インストール", "설치" } },
        { "Imagens de disco (*.iso;*.gcm)|*.iso;*.gcm|Todos os arquivos|*.*",
            new[] { "Disc images (*.iso;*.gcm)|*.iso;*.gcm|All files|*.*",
                    "Images disque (*.iso;*.gcm)|*.iso;*.gcm|Tous les fichiers|*.*",
                    "Disc-Images (*.iso;*.gcm)|*.iso;*.gcm|Alle Dateien|*.*",
                    "Imágenes de disco (*.iso;*.gcm)|*.iso;*.gcm|Todos los archivos|*.*",
                    "Immagini disco (*.iso;*.gcm)|*.iso;*.gcm|Tutti i file|*.*",
                    "ディスクイメージ (*.iso;*.gcm)|*.iso;*.gcm|すべてのファイル|*.*",
                    "디스크 이미지 (*.iso;*.gcm)|*.iso;*.gcm|모든 파일|*.*" } },
        { "Instalar", new[] { "Install", "Installer", "Installieren", "Instalar", "Installa", "インストール", "설치" } },
        { "Instalação cancelada: nada foi deixado no destino.",
            new[] { "Installation cancelled: nothing was left in the destination.", "Installation annulée : rien n'a été laissé dans la destination.", "Installation abgebrochen: am Ziel blieb nichts zurück.", "Instalación cancelada: no quedó nada en el destino.", "Installazione annullata: nulla è rimasto nella destinazione.", "インストールをキャンセルしました。インストール先には何も残っていません。", "설치를 취소했습니다. 설치 위치에 남은 것은 없습니다." } },
        { "Instalação concluída e conferida.",
            new[] { "Installation finished and verified.", "Installation terminée et vérifiée.", "Installation abgeschlossen und geprüft.", "Instalación terminada y verificada.", "Installazione completata e verificata.", "インストールが完了し、検証しました。", "설치를 마치고 확인했습니다." } },
        { "Japão",       new[] { "Japan", "Japon", "Japan", "Japón", "Giappone", "日本", "일본" } },
        { "JOGAR  ›",    new[] { "PLAY  ›", "JOUER  ›", "SPIELEN  ›", "JUGAR  ›", "GIOCA  ›", "プレイ  ›", "플레이  ›" } },
        { "Jogo encerrado.", new[] { "Game closed.", "Jeu fermé.", "Spiel beendet.", "Juego cerrado.", "Gioco chiuso.", "ゲームを終了しました。", "게임이 종료되었습니다." } },
        { "LICENÇAS",    new[] { "LICENSES", "LICENCES", "LIZENZEN", "LICENCIAS", "LICENZE", "ライセンス", "라이선스" } },
        { "Não parece um disco do jogo", new[] { "This does not look like a game disc", "Ceci ne ressemble pas à un disque du jeu", "Das sieht nicht nach einer Spiel-Disc aus", "No parece un disco del juego", "Non sembra un disco del gioco", "ゲームのディスクではないようです", "게임 디스크가 아닌 것 같습니다" } },
        { "OPERAÇÃO PRONTA", new[] { "OPERATION READY", "OPÉRATION PRÊTE", "EINSATZBEREIT", "OPERACIÓN LISTA", "OPERAZIONE PRONTA", "作戦準備完了", "작전 준비 완료" } },
        { "Onde instalar (uma pasta MGSTT-2.1 nova é criada dentro)",
            new[] { "Where to install (a new MGSTT-2.1 folder is created inside)", "Où installer (un nouveau dossier MGSTT-2.1 est créé dedans)", "Installationsort (darin wird ein neuer Ordner MGSTT-2.1 erstellt)", "Dónde instalar (se crea dentro una carpeta MGSTT-2.1 nueva)", "Dove installare (dentro viene creata una nuova cartella MGSTT-2.1)", "インストール先（中に新しい MGSTT-2.1 フォルダーを作成）", "설치 위치 (안에 새 MGSTT-2.1 폴더를 만듭니다)" } },
        { "Os saves ficam em Profile\\saves dentro dessa pasta.",
            new[] { "Saves live in Profile\\saves inside that folder.", "Les sauvegardes sont dans Profile\\saves de ce dossier.", "Spielstände liegen in Profile\\saves in diesem Ordner.", "Las partidas están en Profile\\saves dentro de esa carpeta.", "I salvataggi sono in Profile\\saves dentro quella cartella.", "セーブはそのフォルダー内の Profile\\saves にあります。", "세이브는 그 폴더 안의 Profile\\saves에 있습니다." } },
        { "PASTA DE SAVES", new[] { "SAVES FOLDER", "DOSSIER DES SAUVEGARDES", "SPIELSTAND-ORDNER", "CARPETA DE PARTIDAS", "CARTELLA SALVATAGGI", "セーブフォルダー", "세이브 폴더" } },
        { "PREPARAR OPERAÇÃO", new[] { "PREPARE OPERATION", "PRÉPARER L'OPÉRATION", "EINSATZ VORBEREITEN", "PREPARAR OPERACIÓN", "PREPARA OPERAZIONE", "作戦準備", "작전 준비" } },
        { "PROCURAR",    new[] { "BROWSE", "PARCOURIR", "DURCHSUCHEN", "EXAMINAR", "SFOGLIA", "参照", "찾아보기" } },
        { "■ Pronto.",   new[] { "■ Ready.", "■ Prêt.", "■ Bereit.", "■ Listo.", "■ Pronto.", "■ 準備完了。", "■ 준비 완료." } },
        { "Espaço: precisa de {0:0.0} GB · livre {1:0.0} GB em {2}",
            new[] { "Space: needs {0:0.0} GB · {1:0.0} GB free on {2}", "Espace : {0:0.0} Go requis · {1:0.0} Go libres sur {2}", "Speicher: {0:0.0} GB nötig · {1:0.0} GB frei auf {2}", "Espacio: necesita {0:0.0} GB · {1:0.0} GB libres en {2}", "Spazio: servono {0:0.0} GB · {1:0.0} GB liberi su {2}", "必要な空き容量 {0:0.0} GB · {2} の空き {1:0.0} GB", "필요한 공간 {0:0.0} GB · {2}의 여유 공간 {1:0.0} GB" } },
        { "   ·   faltam {0}",  new[] { "   ·   {0} left", "   ·   reste {0}", "   ·   noch {0}", "   ·   faltan {0}", "   ·   mancano {0}", "   ·   残り {0}", "   ·   남은 시간 {0}" } },
        { "Copiando e conferindo o Disco 1", new[] { "Copying and checking Disc 1", "Copie et vérification du disque 1", "Disc 1 wird kopiert und geprüft", "Copiando y verificando el disco 1", "Copia e verifica del disco 1", "ディスク1をコピーして検証中", "디스크 1 복사 및 확인 중" } },
        { "Copiando e conferindo o Disco 2", new[] { "Copying and checking Disc 2", "Copie et vérification du disque 2", "Disc 2 wird kopiert und geprüft", "Copiando y verificando el disco 2", "Copia e verifica del disco 2", "ディスク2をコピーして検証中", "디스크 2 복사 및 확인 중" } },
        { "Instalando a edição ", new[] { "Installing the edition ", "Installation de l'édition ", "Installiere Edition ", "Instalando la edición ", "Installazione dell'edizione ", "エディションをインストール中 ", "에디션 설치 중 " } },
        { "Baixando o pacote ", new[] { "Downloading pack ", "Téléchargement du paquet ", "Lade Paket ", "Descargando el paquete ", "Download del pacchetto ", "パックをダウンロード中 ", "팩 다운로드 중 " } },
        { "Lendo o pacote ", new[] { "Reading pack ", "Lecture du paquet ", "Lese Paket ", "Leyendo el paquete ", "Lettura del pacchetto ", "パックを読み込み中 ", "팩 읽는 중 " } },
        { "Descompactando ", new[] { "Unpacking ", "Décompression de ", "Entpacke ", "Descomprimiendo ", "Estrazione di ", "展開中 ", "압축 해제 중 " } },
        { "Montando os mods a partir dos seus discos", new[] { "Building the mods from your discs", "Création des mods à partir de vos disques", "Mods werden aus deinen Discs erstellt", "Creando los mods a partir de tus discos", "Creazione delle mod dai tuoi dischi", "お使いのディスクからMODを作成中", "디스크에서 모드를 만드는 중" } },
        { "Montando as cenas a 60 quadros", new[] { "Building the 60 fps cutscenes", "Création des cinématiques à 60 i/s", "60-FPS-Zwischensequenzen werden erstellt", "Creando las cinemáticas a 60 fps", "Creazione dei filmati a 60 fps", "60fpsのムービーを作成中", "60fps 컷신을 만드는 중" } },
        { "Preparando o perfil", new[] { "Preparing the profile", "Préparation du profil", "Profil wird vorbereitet", "Preparando el perfil", "Preparazione del profilo", "プロファイルを準備中", "프로필 준비 중" } },
        { "Instalação concluída", new[] { "Installation finished", "Installation terminée", "Installation abgeschlossen", "Instalación terminada", "Installazione completata", "インストール完了", "설치 완료" } },
        { "SAVES",             new[] { "SAVES", "SAUVEGARDES", "SPIELSTÄNDE", "PARTIDAS", "SALVATAGGI", "セーブ", "세이브" } },
        { "PROCURAR NO DOLPHIN", new[] { "FIND IN DOLPHIN", "CHERCHER DANS DOLPHIN", "IN DOLPHIN SUCHEN", "BUSCAR EN DOLPHIN", "CERCA IN DOLPHIN", "DOLPHINから探す", "DOLPHIN에서 찾기" } },
        { "ESCOLHER ARQUIVO",  new[] { "CHOOSE FILE", "CHOISIR UN FICHIER", "DATEI WÄHLEN", "ELEGIR ARCHIVO", "SCEGLI FILE", "ファイルを選ぶ", "파일 선택" } },
        { "IMPORTAR",          new[] { "IMPORT", "IMPORTER", "IMPORTIEREN", "IMPORTAR", "IMPORTA", "インポート", "가져오기" } },
        { "IMPORTAR {0} SAVES", new[] { "IMPORT {0} SAVES", "IMPORTER {0} SAUVEGARDES", "{0} SPIELSTÄNDE IMPORTIEREN", "IMPORTAR {0} PARTIDAS", "IMPORTA {0} SALVATAGGI", "{0}件のセーブをインポート", "세이브 {0}개 가져오기" } },
        { "Saves do GameCube de qualquer região: o launcher converte na hora para a sua edição.",
            new[] { "GameCube saves from any region: the launcher converts them to your edition right away.", "Sauvegardes GameCube de n'importe quelle région : le launcher les convertit aussitôt pour votre édition.", "GameCube-Spielstände aus jeder Region: Der Launcher wandelt sie sofort für deine Edition um.", "Partidas de GameCube de cualquier región: el launcher las convierte al momento para tu edición.", "Salvataggi GameCube di qualsiasi regione: il launcher li converte subito per la tua edizione.", "どの地域のゲームキューブのセーブも、ランチャーがすぐにあなたの版へ変換します。", "어느 지역의 게임큐브 세이브든 런처가 바로 내 판으로 변환합니다." } },
        { "PROCURAR NO DOLPHIN acha sozinho os cartões de memória do Dolphin.",
            new[] { "FIND IN DOLPHIN finds Dolphin's memory cards by itself.", "CHERCHER DANS DOLPHIN trouve tout seul les cartes mémoire de Dolphin.", "IN DOLPHIN SUCHEN findet Dolphins Speicherkarten von selbst.", "BUSCAR EN DOLPHIN encuentra solo las tarjetas de memoria de Dolphin.", "CERCA IN DOLPHIN trova da solo le memory card di Dolphin.", "「DOLPHINから探す」でDolphinのメモリーカードを自動で見つけます。", "DOLPHIN에서 찾기는 Dolphin의 메모리 카드를 자동으로 찾습니다." } },
        { "ESCOLHER ARQUIVO, ou arraste para esta janela: cartão .raw ou saves .gci .gcs .sav (Dolphin, Nintendont).",
            new[] { "CHOOSE FILE, or drag onto this window: a .raw card or .gci .gcs .sav saves (Dolphin, Nintendont).", "CHOISIR UN FICHIER, ou glissez-le sur cette fenêtre : carte .raw ou sauvegardes .gci .gcs .sav (Dolphin, Nintendont).", "DATEI WÄHLEN oder auf dieses Fenster ziehen: eine .raw-Karte oder .gci .gcs .sav (Dolphin, Nintendont).", "ELEGIR ARCHIVO, o arrástralo a esta ventana: tarjeta .raw o partidas .gci .gcs .sav (Dolphin, Nintendont).", "SCEGLI FILE, o trascinalo su questa finestra: memory card .raw o salvataggi .gci .gcs .sav (Dolphin, Nintendont).", "「ファイルを選ぶ」か、このウィンドウにドラッグ：.raw カード、または .gci .gcs .sav のセーブ（Dolphin、Nintendont）。", "파일 선택 또는 이 창으로 끌어 놓기: .raw 카드나 .gci .gcs .sav 세이브 (Dolphin, Nintendont)." } },
        { "A conversão é na hora; o cartão anterior fica guardado em Profile\\saves\\backup.",
            new[] { "The conversion is instant; the previous card is kept in Profile\\saves\\backup.", "La conversion est immédiate ; l'ancienne carte est gardée dans Profile\\saves\\backup.", "Die Umwandlung ist sofort; die vorige Karte bleibt in Profile\\saves\\backup.", "La conversión es al momento; la tarjeta anterior se guarda en Profile\\saves\\backup.", "La conversione è immediata; la memory card precedente resta in Profile\\saves\\backup.", "変換はすぐに行われます。前のカードは Profile\\saves\\backup に保存されます。", "변환은 바로 됩니다. 이전 카드는 Profile\\saves\\backup에 보관됩니다." } },
        { "{0}  ·  {1} saves no cartão  ·  {2}/59 blocos livres",
            new[] { "{0}  ·  {1} saves on card  ·  {2}/59 blocks free", "{0}  ·  {1} sauv. sur la carte  ·  {2}/59 blocs libres", "{0}  ·  {1} auf der Karte  ·  {2}/59 Blöcke frei", "{0}  ·  {1} partidas en tarjeta  ·  {2}/59 libres", "{0}  ·  {1} sulla card  ·  {2}/59 blocchi liberi", "{0}  ·  カードに{1}件  ·  空き{2}/59", "{0}  ·  카드에 {1}개  ·  {2}/59 블록 남음" } },
        { "Nenhum cartão do Dolphin foi encontrado. Use ESCOLHER ARQUIVO.",
            new[] { "No Dolphin memory card was found. Use CHOOSE FILE.", "Aucune carte mémoire Dolphin trouvée. Utilisez CHOISIR UN FICHIER.", "Keine Dolphin-Speicherkarte gefunden. Nutze DATEI WÄHLEN.", "No se encontró ninguna tarjeta de Dolphin. Usa ELEGIR ARCHIVO.", "Nessuna memory card di Dolphin trovata. Usa SCEGLI FILE.", "Dolphinのメモリーカードが見つかりません。「ファイルを選ぶ」を使ってください。", "Dolphin 메모리 카드를 찾지 못했습니다. 파일 선택을 사용하세요." } },
        { "Nenhum save do Twin Snakes nesses arquivos.",
            new[] { "No Twin Snakes saves in those files.", "Aucune sauvegarde de Twin Snakes dans ces fichiers.", "Keine Twin-Snakes-Spielstände in diesen Dateien.", "No hay partidas de Twin Snakes en esos archivos.", "Nessun salvataggio di Twin Snakes in quei file.", "そのファイルにTwin Snakesのセーブはありません。", "그 파일에는 Twin Snakes 세이브가 없습니다." } },
        { "{0} saves encontrados: marque os que quiser e clique em IMPORTAR.",
            new[] { "{0} saves found: tick the ones you want and click IMPORT.", "{0} sauvegardes trouvées : cochez celles que vous voulez et cliquez sur IMPORTER.", "{0} Spielstände gefunden: Wähle die gewünschten und klicke auf IMPORTIEREN.", "{0} partidas encontradas: marca las que quieras y pulsa IMPORTAR.", "{0} salvataggi trovati: seleziona quelli che vuoi e clicca IMPORTA.", "{0}件のセーブが見つかりました。選んで「インポート」を押してください。", "세이브 {0}개를 찾았습니다. 원하는 것을 고르고 가져오기를 누르세요." } },
        { "Feche o jogo antes de importar saves.", new[] { "Close the game before importing saves.", "Fermez le jeu avant d'importer des sauvegardes.", "Schließe das Spiel, bevor du Spielstände importierst.", "Cierra el juego antes de importar partidas.", "Chiudi il gioco prima di importare i salvataggi.", "セーブをインポートする前にゲームを閉じてください。", "세이브를 가져오기 전에 게임을 닫으세요." } },
        { "Nenhum save marcado.",             new[] { "No save selected.", "Aucune sauvegarde cochée.", "Kein Spielstand gewählt.", "Ninguna partida marcada.", "Nessun salvataggio selezionato.", "セーブが選ばれていません。", "선택한 세이브가 없습니다." } },
        { "{0} saves convertidos para {1} e gravados no seu cartão.",
            new[] { "{0} saves converted to {1} and written to your card.", "{0} sauvegardes converties en {1} et écrites sur votre carte.", "{0} Spielstände nach {1} umgewandelt und auf deine Karte geschrieben.", "{0} partidas convertidas a {1} y guardadas en tu tarjeta.", "{0} salvataggi convertiti in {1} e scritti sulla tua memory card.", "{0}件のセーブを{1}に変換してカードに書き込みました。", "세이브 {0}개를 {1}(으)로 변환해 카드에 저장했습니다." } },
        { "Arquivo curto demais: não é um save completo.",
            new[] { "File too short: not a complete save.", "Fichier trop court : ce n'est pas une sauvegarde complète.", "Datei zu kurz: kein vollständiger Spielstand.", "Archivo demasiado corto: no es una partida completa.", "File troppo corto: non è un salvataggio completo.", "ファイルが短すぎます。完全なセーブではありません。", "파일이 너무 짧습니다. 완전한 세이브가 아닙니다." } },
        { "Não é um save do Twin Snakes.",
            new[] { "Not a Twin Snakes save.", "Ce n'est pas une sauvegarde de Twin Snakes.", "Kein Twin-Snakes-Spielstand.", "No es una partida de Twin Snakes.", "Non è un salvataggio di Twin Snakes.", "ツインスネークスのセーブではありません。", "트윈 스네이크 세이브가 아닙니다." } },
        { "Save danificado: a conferência (CRC) não bate.",
            new[] { "Damaged save: the check (CRC) does not match.", "Sauvegarde endommagée : le contrôle (CRC) ne correspond pas.", "Beschädigter Spielstand: die Prüfsumme (CRC) stimmt nicht.", "Partida dañada: la comprobación (CRC) no coincide.", "Salvataggio danneggiato: il controllo (CRC) non corrisponde.", "セーブが壊れています。チェック（CRC）が一致しません。", "손상된 세이브: 검사값(CRC)이 맞지 않습니다." } },
        { "Save de uma versão desconhecida do jogo.",
            new[] { "Save from an unknown version of the game.", "Sauvegarde d'une version inconnue du jeu.", "Spielstand einer unbekannten Spielversion.", "Partida de una versión desconocida del juego.", "Salvataggio di una versione sconosciuta del gioco.", "不明なバージョンのゲームのセーブです。", "알 수 없는 게임 버전의 세이브입니다." } },
        { "ENVIAR RELATÓRIO",     new[] { "SEND REPORT", "ENVOYER LE RAPPORT", "BERICHT SENDEN", "ENVIAR INFORME", "INVIA REPORT", "レポートを送る", "보고서 보내기" } },
        { "GERANDO… {0:0}%",      new[] { "CREATING… {0:0}%", "CRÉATION… {0:0}%", "ERSTELLE… {0:0}%", "GENERANDO… {0:0}%", "CREAZIONE… {0:0}%", "作成中… {0:0}%", "생성 중… {0:0}%" } },
        { "Lendo os discos para o relatório (cerca de 1 minuto)…",
            new[] { "Reading the discs for the report (about 1 minute)…", "Lecture des disques pour le rapport (environ 1 minute)…", "Die Discs werden für den Bericht gelesen (etwa 1 Minute)…", "Leyendo los discos para el informe (alrededor de 1 minuto)…", "Lettura dei dischi per il report (circa 1 minuto)…", "レポートのためにディスクを読み込み中（約1分）…", "보고서를 위해 디스크를 읽는 중(약 1분)…" } },
        { "Relatório pronto e copiado. A página do GitHub abriu com ele preenchido: confira e clique em Submit new issue. Se não abriu, cole (Ctrl+V) numa issue nova.",
            new[] { "Report ready and copied. The GitHub page opened with it filled in: check it and click Submit new issue. If it did not open, paste it (Ctrl+V) into a new issue.", "Rapport prêt et copié. La page GitHub s'est ouverte déjà remplie : vérifiez-la et cliquez sur Submit new issue. Si elle ne s'est pas ouverte, collez-le (Ctrl+V) dans une nouvelle issue.", "Bericht fertig und kopiert. Die GitHub-Seite ist ausgefüllt geöffnet: prüfe sie und klicke auf Submit new issue. Falls sie nicht aufging, füge ihn (Strg+V) in ein neues Issue ein.", "Informe listo y copiado. La página de GitHub se abrió ya rellenada: revísala y pulsa Submit new issue. Si no se abrió, pégalo (Ctrl+V) en un issue nuevo.", "Report pronto e copiato. La pagina di GitHub si è aperta già compilata: controllala e clicca Submit new issue. Se non si è aperta, incollalo (Ctrl+V) in una nuova issue.", "レポートを作成してコピーしました。入力済みのGitHubページが開きました。内容を確認して Submit new issue を押してください。開かない場合は新しいissueに貼り付け（Ctrl+V）てください。", "보고서가 준비되어 복사되었습니다. 내용이 채워진 GitHub 페이지가 열렸습니다. 확인하고 Submit new issue를 누르세요. 열리지 않으면 새 이슈에 붙여넣으세요(Ctrl+V)." } },
        { "Relatório pronto. A página do GitHub abriu com ele preenchido: confira e clique em Submit new issue.",
            new[] { "Report ready. The GitHub page opened with it filled in: check it and click Submit new issue.", "Rapport prêt. La page GitHub s'est ouverte déjà remplie : vérifiez-la et cliquez sur Submit new issue.", "Bericht fertig. Die GitHub-Seite ist ausgefüllt geöffnet: prüfe sie und klicke auf Submit new issue.", "Informe listo. La página de GitHub se abrió ya rellenada: revísala y pulsa Submit new issue.", "Report pronto. La pagina di GitHub si è aperta già compilata: controllala e clicca Submit new issue.", "レポートを作成しました。入力済みのGitHubページが開きました。内容を確認して Submit new issue を押してください。", "보고서가 준비되었습니다. 내용이 채워진 GitHub 페이지가 열렸습니다. 확인하고 Submit new issue를 누르세요." } },
        { "{0} já estavam no cartão.",
            new[] { "{0} were already on the card.", "{0} étaient déjà sur la carte.", "{0} waren schon auf der Karte.", "{0} ya estaban en la tarjeta.", "{0} erano già sulla memory card.", "{0}件はすでにカードにありました。", "{0}개는 이미 카드에 있었습니다." } },
        { "{0} não couberam: o cartão tem 59 blocos, 3 por save, e sempre sobra lugar para 1 save novo.",
            new[] { "{0} did not fit: the card has 59 blocks, 3 per save, and room for 1 new save is always kept.", "{0} n'ont pas tenu : la carte a 59 blocs, 3 par sauvegarde, et on garde toujours la place d'une nouvelle sauvegarde.", "{0} passten nicht: Die Karte hat 59 Blöcke, 3 pro Spielstand, und Platz für 1 neuen Spielstand bleibt immer frei.", "{0} no cupieron: la tarjeta tiene 59 bloques, 3 por partida, y siempre queda sitio para 1 partida nueva.", "{0} non ci stavano: la memory card ha 59 blocchi, 3 per salvataggio, e resta sempre posto per 1 nuovo salvataggio.", "{0}件は入りませんでした。カードは59ブロック（セーブ1件で3）で、新しいセーブ1件分の空きを常に残します。", "{0}개는 들어가지 않았습니다. 카드는 59블록(세이브당 3)이고, 새 세이브 1개 자리는 항상 남겨 둡니다." } },
        { "{0} danificados ficaram de fora.",
            new[] { "{0} damaged ones were left out.", "{0} endommagées ont été laissées de côté.", "{0} beschädigte wurden ausgelassen.", "{0} dañadas quedaron fuera.", "{0} danneggiati sono stati esclusi.", "壊れた{0}件は除外しました。", "손상된 {0}개는 제외했습니다." } },
        { "O cartão de memória do jogo está danificado: nada foi mudado.",
            new[] { "The game's memory card is damaged: nothing was changed.", "La carte mémoire du jeu est endommagée : rien n'a été modifié.", "Die Speicherkarte des Spiels ist beschädigt: Nichts wurde geändert.", "La tarjeta de memoria del juego está dañada: no se cambió nada.", "La memory card del gioco è danneggiata: non è stato cambiato nulla.", "ゲームのメモリーカードが壊れています。何も変更していません。", "게임의 메모리 카드가 손상되었습니다. 아무것도 바꾸지 않았습니다." } },
        { "ÁREA",          new[] { "AREA", "ZONE", "GEBIET", "ÁREA", "AREA", "エリア", "구역" } },
        { "NO CARTÃO",     new[] { "ON CARD", "SUR LA CARTE", "AUF KARTE", "EN TARJETA", "SULLA CARD", "カードにあり", "카드에 있음" } },
        { "DANIFICADO",    new[] { "DAMAGED", "ENDOMMAGÉE", "BESCHÄDIGT", "DAÑADA", "DANNEGGIATO", "破損", "손상됨" } },
        { "Saves do GameCube",     new[] { "GameCube saves", "Sauvegardes GameCube", "GameCube-Spielstände", "Partidas de GameCube", "Salvataggi GameCube", "ゲームキューブのセーブ", "게임큐브 세이브" } },
        { "Imagens de disco",      new[] { "Disc images", "Images disque", "Disc-Images", "Imágenes de disco", "Immagini disco", "ディスクイメージ", "디스크 이미지" } },
        { "O arquivo do disco está incompleto ou danificado.", new[] { "The disc file is incomplete or damaged.", "Le fichier du disque est incomplet ou endommagé.", "Die Disc-Datei ist unvollständig oder beschädigt.", "El archivo del disco está incompleto o dañado.", "Il file del disco è incompleto o danneggiato.", "ディスクのファイルが不完全か、破損しています。", "디스크 파일이 불완전하거나 손상되었습니다." } },
        { "Todos os arquivos",     new[] { "All files", "Tous les fichiers", "Alle Dateien", "Todos los archivos", "Tutti i file", "すべてのファイル", "모든 파일" } },
        { "Escolha o cartão ou os saves", new[] { "Choose the card or the saves", "Choisissez la carte ou les sauvegardes", "Wähle die Karte oder die Spielstände", "Elige la tarjeta o las partidas", "Scegli la memory card o i salvataggi", "カードかセーブを選んでください", "카드나 세이브를 고르세요" } },
        { "Europa (PAL)",         new[] { "Europe (PAL)", "Europe (PAL)", "Europa (PAL)", "Europa (PAL)", "Europa (PAL)", "ヨーロッパ（PAL）", "유럽 (PAL)" } },
        { "Japão/Coreia",         new[] { "Japan/Korea", "Japon/Corée", "Japan/Korea", "Japón/Corea", "Giappone/Corea", "日本/韓国", "일본/한국" } },
        // Avisos e erros de disco e de instalacao.
        { "Em Documentos ou na Área de Trabalho, o Acesso controlado a pastas do Windows Defender também bloqueia programas novos.",
            new[] { "In Documents or on the Desktop, Windows Defender's Controlled folder access also blocks new programs.", "Dans Documents ou sur le Bureau, l'accès contrôlé aux dossiers de Windows Defender bloque aussi les nouveaux programmes.", "In Dokumente oder auf dem Desktop blockiert auch der überwachte Ordnerzugriff von Windows Defender neue Programme.", "En Documentos o en el Escritorio, el acceso controlado a carpetas de Windows Defender también bloquea programas nuevos.", "In Documenti o sul Desktop, anche l'accesso alle cartelle controllato di Windows Defender blocca i programmi nuovi.", "ドキュメントやデスクトップでは、Windows Defender の「コントロールされたフォルダー アクセス」も新しいプログラムをブロックします。", "문서나 바탕 화면에서는 Windows Defender의 '제어된 폴더 액세스'도 새 프로그램을 막습니다." } },
        { "Falta a parte {0} do dump dividido ({1}.part{0}.iso). Deixe todas as partes .partN.iso juntas na mesma pasta.",
            new[] { "Part {0} of the split dump is missing ({1}.part{0}.iso). Keep all the .partN.iso parts together in the same folder.", "Il manque la partie {0} du dump découpé ({1}.part{0}.iso). Gardez toutes les parties .partN.iso ensemble dans le même dossier.", "Teil {0} des geteilten Dumps fehlt ({1}.part{0}.iso). Lege alle .partN.iso-Teile zusammen in denselben Ordner.", "Falta la parte {0} del dump dividido ({1}.part{0}.iso). Deja todas las partes .partN.iso juntas en la misma carpeta.", "Manca la parte {0} del dump diviso ({1}.part{0}.iso). Tieni tutte le parti .partN.iso insieme nella stessa cartella.", "分割されたダンプのパート{0}がありません（{1}.part{0}.iso）。.partN.iso のパートをすべて同じフォルダーに置いてください。", "분할된 덤프의 파트 {0}이(가) 없습니다({1}.part{0}.iso). .partN.iso 파트를 모두 같은 폴더에 두세요." } },
        { "O Disco 1 é da edição {0} e o Disco 2 é da edição {1}: os dois precisam ser da mesma edição.",
            new[] { "Disc 1 is from the {0} edition and Disc 2 from the {1} edition: both must be from the same edition.", "Le disque 1 est de l'édition {0} et le disque 2 de l'édition {1} : les deux doivent être de la même édition.", "Disc 1 stammt aus der Edition {0} und Disc 2 aus der Edition {1}: Beide müssen aus derselben Edition sein.", "El Disco 1 es de la edición {0} y el Disco 2 de la edición {1}: los dos deben ser de la misma edición.", "Il Disco 1 è dell'edizione {0} e il Disco 2 dell'edizione {1}: devono essere della stessa edizione.", "ディスク1は{0}版、ディスク2は{1}版です。2枚とも同じ版にしてください。", "디스크 1은 {0}판, 디스크 2는 {1}판입니다. 두 장 모두 같은 판이어야 합니다." } },
        { "Nenhuma imagem de disco do jogo nessa pasta.",
            new[] { "No disc image of the game in that folder.", "Aucune image disque du jeu dans ce dossier.", "Kein Disc-Abbild des Spiels in diesem Ordner.", "No hay ninguna imagen de disco del juego en esa carpeta.", "Nessuna immagine disco del gioco in quella cartella.", "そのフォルダーにゲームのディスクイメージがありません。", "그 폴더에 게임 디스크 이미지가 없습니다." } },
        { "A tabela de arquivos do disco está danificada.",
            new[] { "The disc's file table is damaged.", "La table des fichiers du disque est endommagée.", "Die Dateitabelle der Disc ist beschädigt.", "La tabla de archivos del disco está dañada.", "La tabella dei file del disco è danneggiata.", "ディスクのファイルテーブルが壊れています。", "디스크의 파일 테이블이 손상되었습니다." } },
        { "O arquivo do disco está incompleto: faltam {0:0} MB no fim (download ou cópia interrompidos). Baixe ou copie de novo.",
            new[] { "The disc file is incomplete: {0:0} MB are missing at the end (download or copy was interrupted). Download or copy it again.",
                    "Le fichier du disque est incomplet : il manque {0:0} Mo à la fin (téléchargement ou copie interrompus). Téléchargez-le ou copiez-le à nouveau.",
                    "Die Disc-Datei ist unvollständig: Am Ende fehlen {0:0} MB (Download oder Kopie abgebrochen). Lade oder kopiere sie erneut.",
                    "El archivo del disco está incompleto: faltan {0:0} MB al final (descarga o copia interrumpidas). Descárgalo o cópialo de nuevo.",
                    "Il file del disco è incompleto: mancano {0:0} MB alla fine (download o copia interrotti). Scaricalo o copialo di nuovo.",
                    "ディスクのファイルが不完全です。末尾の{0:0} MBが足りません（ダウンロードかコピーが途中で止まりました）。もう一度ダウンロードかコピーをしてください。",
                    "디스크 파일이 완전하지 않습니다. 끝부분 {0:0} MB가 없습니다(다운로드나 복사가 중단됨). 다시 다운로드하거나 복사하세요." } },
        { "Este arquivo está compactado (.zip, .7z ou .rar): extraia a ISO de dentro dele primeiro.",
            new[] { "This file is an archive (.zip, .7z or .rar): extract the ISO from it first.", "Ce fichier est une archive (.zip, .7z ou .rar) : extrayez d'abord l'ISO qu'il contient.", "Diese Datei ist ein Archiv (.zip, .7z oder .rar): Entpacke zuerst die ISO daraus.", "Este archivo está comprimido (.zip, .7z o .rar): extrae primero la ISO que contiene.", "Questo file è un archivio (.zip, .7z o .rar): estrai prima la ISO che contiene.", "このファイルは圧縮ファイル（.zip、.7z、.rar）です。先に中のISOを展開してください。", "이 파일은 압축 파일(.zip, .7z, .rar)입니다. 먼저 안의 ISO를 풀어 주세요." } },
        { "Imagem comprimida (RVZ, WIA, GCZ ou CISO). No Dolphin: botão direito no jogo › Converter arquivo › formato ISO; depois escolha o .iso gerado.",
            new[] { "Compressed image (RVZ, WIA, GCZ or CISO). In Dolphin: right-click the game › Convert File › format ISO; then choose the .iso it creates.", "Image compressée (RVZ, WIA, GCZ ou CISO). Dans Dolphin : clic droit sur le jeu › Convertir le fichier › format ISO ; puis choisissez le .iso créé.", "Komprimiertes Abbild (RVZ, WIA, GCZ oder CISO). In Dolphin: Rechtsklick auf das Spiel › Datei konvertieren › Format ISO; dann die erzeugte .iso wählen.", "Imagen comprimida (RVZ, WIA, GCZ o CISO). En Dolphin: clic derecho en el juego › Convertir archivo › formato ISO; luego elige el .iso generado.", "Immagine compressa (RVZ, WIA, GCZ o CISO). In Dolphin: clic destro sul gioco › Converti file › formato ISO; poi scegli il .iso creato.", "圧縮イメージです（RVZ、WIA、GCZ、CISO）。Dolphinでゲームを右クリック › ファイルを変換 › 形式ISO。作られた.isoを選んでください。", "압축된 이미지입니다(RVZ, WIA, GCZ, CISO). Dolphin에서 게임을 우클릭 › 파일 변환 › 형식 ISO로 바꾼 뒤 만들어진 .iso를 고르세요." } },
        { "Este arquivo não é uma imagem de disco.",
            new[] { "This file is not a disc image.", "Ce fichier n'est pas une image disque.", "Diese Datei ist kein Disc-Abbild.", "Este archivo no es una imagen de disco.", "Questo file non è un'immagine disco.", "このファイルはディスクイメージではありません。", "이 파일은 디스크 이미지가 아닙니다." } },
        { "Este é um disco de Wii, não de GameCube.",
            new[] { "This is a Wii disc, not a GameCube one.", "C'est un disque Wii, pas GameCube.", "Das ist eine Wii-Disc, keine GameCube-Disc.", "Este es un disco de Wii, no de GameCube.", "Questo è un disco Wii, non GameCube.", "これはWiiのディスクで、ゲームキューブのものではありません。", "Wii 디스크입니다. 게임큐브 디스크가 아닙니다." } },
        { "Este arquivo não é uma imagem de disco de GameCube.",
            new[] { "This file is not a GameCube disc image.", "Ce fichier n'est pas une image disque GameCube.", "Diese Datei ist kein GameCube-Disc-Abbild.", "Este archivo no es una imagen de disco de GameCube.", "Questo file non è un'immagine disco GameCube.", "このファイルはゲームキューブのディスクイメージではありません。", "이 파일은 게임큐브 디스크 이미지가 아닙니다." } },
        { "Este disco é de outro jogo ({0}). Escolha os discos de Metal Gear Solid: The Twin Snakes.",
            new[] { "This disc is from another game ({0}). Choose the Metal Gear Solid: The Twin Snakes discs.", "Ce disque est d'un autre jeu ({0}). Choisissez les disques de Metal Gear Solid: The Twin Snakes.", "Diese Disc gehört zu einem anderen Spiel ({0}). Wähle die Discs von Metal Gear Solid: The Twin Snakes.", "Este disco es de otro juego ({0}). Elige los discos de Metal Gear Solid: The Twin Snakes.", "Questo disco è di un altro gioco ({0}). Scegli i dischi di Metal Gear Solid: The Twin Snakes.", "これは別のゲームのディスクです（{0}）。Metal Gear Solid: The Twin Snakesのディスクを選んでください。", "다른 게임의 디스크입니다({0}). Metal Gear Solid: The Twin Snakes 디스크를 고르세요." } },
        { "O Disco {0} ({1}) não é o jogo original: o conteúdo foi alterado (tradução, patch ou mod) ou está danificado. Use um dump limpo dos seus próprios discos.",
            new[] { "Disc {0} ({1}) is not the original game: its content was changed (translation, patch or mod) or is damaged. Use a clean dump of your own discs.", "Le disque {0} ({1}) n'est pas le jeu d'origine : son contenu a été modifié (traduction, patch ou mod) ou est endommagé. Utilisez un dump propre de vos propres disques.", "Disc {0} ({1}) ist nicht das Originalspiel: Der Inhalt wurde verändert (Übersetzung, Patch oder Mod) oder ist beschädigt. Nutze einen sauberen Dump deiner eigenen Discs.", "El Disco {0} ({1}) no es el juego original: su contenido fue alterado (traducción, parche o mod) o está dañado. Usa un dump limpio de tus propios discos.", "Il Disco {0} ({1}) non è il gioco originale: il contenuto è stato modificato (traduzione, patch o mod) o è danneggiato. Usa un dump pulito dei tuoi dischi.", "ディスク{0}（{1}）はオリジナルのゲームではありません。内容が変更されているか（翻訳・パッチ・MOD）、壊れています。自分のディスクのきれいなダンプを使ってください。", "디스크 {0}({1})은(는) 원본 게임이 아닙니다. 내용이 바뀌었거나(번역, 패치, 모드) 손상되었습니다. 직접 가진 디스크의 깨끗한 덤프를 쓰세요." } },
        { "(revisão {0} do disco; o instalador conhece a revisão 0)",
            new[] { "(disc revision {0}; the installer knows revision 0)", "(révision {0} du disque ; l'installateur connaît la révision 0)", "(Disc-Revision {0}; der Installer kennt Revision 0)", "(revisión {0} del disco; el instalador conoce la revisión 0)", "(revisione {0} del disco; l'installer conosce la revisione 0)", "（ディスクのリビジョン{0}。インストーラーが知っているのはリビジョン0です）", "(디스크 리비전 {0}, 설치 프로그램은 리비전 0만 압니다)" } },
        { "Ordem dos discos trocada: escolha o Disco 1 e depois o Disco 2",
            new[] { "Discs swapped: choose Disc 1 and then Disc 2", "Disques inversés : choisissez le disque 1 puis le disque 2", "Discs vertauscht: Wähle Disc 1 und dann Disc 2", "Discos invertidos: elige el Disco 1 y luego el Disco 2", "Dischi invertiti: scegli il Disco 1 e poi il Disco 2", "ディスクの順番が逆です。ディスク1、次にディスク2を選んでください", "디스크 순서가 바뀌었습니다. 디스크 1, 그다음 디스크 2를 고르세요" } },
        { "O Disco 1 é {0} e o Disco 2 é {1}: os dois precisam ser da mesma edição.",
            new[] { "Disc 1 is {0} and Disc 2 is {1}: both must be from the same edition.", "Le disque 1 est {0} et le disque 2 est {1} : les deux doivent être de la même édition.", "Disc 1 ist {0} und Disc 2 ist {1}: Beide müssen aus derselben Edition sein.", "El Disco 1 es {0} y el Disco 2 es {1}: los dos deben ser de la misma edición.", "Il Disco 1 è {0} e il Disco 2 è {1}: devono essere della stessa edizione.", "ディスク1は{0}、ディスク2は{1}です。2枚とも同じ版にしてください。", "디스크 1은 {0}, 디스크 2는 {1}입니다. 두 장 모두 같은 판이어야 합니다." } },
        { "Edição não suportada ({0})",
            new[] { "Edition not supported ({0})", "Édition non prise en charge ({0})", "Edition nicht unterstützt ({0})", "Edición no compatible ({0})", "Edizione non supportata ({0})", "対応していない版です（{0}）", "지원하지 않는 판입니다({0})" } },
        { "Escolha a pasta de destino", new[] { "Choose the destination folder", "Choisissez le dossier de destination", "Wähle den Zielordner", "Elige la carpeta de destino", "Scegli la cartella di destinazione", "インストール先のフォルダーを選んでください", "설치할 폴더를 고르세요" } },
        { "Escolha uma pasta nova: nada existente é sobrescrito (os saves ficam seguros)",
            new[] { "Choose a new folder: nothing that exists is overwritten (your saves stay safe)", "Choisissez un nouveau dossier : rien d'existant n'est écrasé (vos sauvegardes restent en sécurité)", "Wähle einen neuen Ordner: Nichts Vorhandenes wird überschrieben (deine Spielstände bleiben sicher)", "Elige una carpeta nueva: no se sobrescribe nada existente (tus partidas quedan a salvo)", "Scegli una cartella nuova: niente di esistente viene sovrascritto (i salvataggi restano al sicuro)", "新しいフォルダーを選んでください。既存のものは上書きしません（セーブは安全です）", "새 폴더를 고르세요. 기존 것은 덮어쓰지 않습니다(세이브는 안전합니다)" } },
        { "Espaço insuficiente em {0}: precisa de {1:0.0} GB",
            new[] { "Not enough space on {0}: {1:0.0} GB needed", "Espace insuffisant sur {0} : {1:0.0} Go nécessaires", "Nicht genug Platz auf {0}: {1:0.0} GB nötig", "Espacio insuficiente en {0}: se necesitan {1:0.0} GB", "Spazio insufficiente su {0}: servono {1:0.0} GB", "{0}の空き容量が足りません。{1:0.0} GB必要です", "{0}에 공간이 부족합니다. {1:0.0} GB가 필요합니다" } },
        { "Conferindo o conteúdo do Disco 1", new[] { "Checking the content of Disc 1", "Vérification du contenu du disque 1", "Inhalt von Disc 1 wird geprüft", "Comprobando el contenido del Disco 1", "Verifica del contenuto del Disco 1", "ディスク1の内容を確認中", "디스크 1 내용 확인 중" } },
        { "Conferindo o conteúdo do Disco 2", new[] { "Checking the content of Disc 2", "Vérification du contenu du disque 2", "Inhalt von Disc 2 wird geprüft", "Comprobando el contenido del Disco 2", "Verifica del contenuto del Disco 2", "ディスク2の内容を確認中", "디스크 2 내용 확인 중" } },
        { "Pacote incompleto", new[] { "Incomplete package", "Paquet incomplet", "Unvollständiges Paket", "Paquete incompleto", "Pacchetto incompleto", "パッケージが不完全です", "패키지가 완전하지 않습니다" } },
        { "Arquivo do instalador corrompido ou faltando: {0}. Extraia o zip de novo (download incompleto, ou o antivírus apagou algo).",
            new[] { "Installer file damaged or missing: {0}. Extract the zip again (incomplete download, or the antivirus removed something).", "Fichier de l'installateur endommagé ou manquant : {0}. Extrayez à nouveau le zip (téléchargement incomplet, ou l'antivirus a supprimé quelque chose).", "Installer-Datei beschädigt oder fehlt: {0}. Entpacke das Zip erneut (unvollständiger Download, oder der Virenscanner hat etwas entfernt).", "Archivo del instalador dañado o ausente: {0}. Extrae el zip de nuevo (descarga incompleta, o el antivirus borró algo).", "File dell'installer danneggiato o mancante: {0}. Estrai di nuovo lo zip (download incompleto, o l'antivirus ha rimosso qualcosa).", "インストーラーのファイルが壊れているか、ありません：{0}。zipをもう一度展開してください（ダウンロードが不完全か、ウイルス対策ソフトが削除しました）。", "설치 프로그램 파일이 손상되었거나 없습니다: {0}. zip을 다시 풀어 주세요(다운로드가 덜 되었거나 백신이 무언가를 지웠습니다)." } },
        { "O jogo já está aberto", new[] { "The game is already open", "Le jeu est déjà ouvert", "Das Spiel ist bereits geöffnet", "El juego ya está abierto", "Il gioco è già aperto", "ゲームはすでに起動しています", "게임이 이미 실행 중입니다" } },
        { "Pasta LICENCAS não encontrada", new[] { "LICENCAS folder not found", "Dossier LICENCAS introuvable", "Ordner LICENCAS nicht gefunden", "No se encontró la carpeta LICENCAS", "Cartella LICENCAS non trovata", "LICENCASフォルダーが見つかりません", "LICENCAS 폴더를 찾을 수 없습니다" } },
        { "Sem permissão para gravar nessa pasta. Escolha uma pasta sua, por exemplo C:\\Jogos (Arquivos de Programas e a raiz do C: pedem administrador).",
            new[] { "No permission to write to that folder. Choose a folder of your own, for example C:\\Games (Program Files and the root of C: need administrator).", "Pas d'autorisation d'écrire dans ce dossier. Choisissez un dossier à vous, par exemple C:\\Jeux (Program Files et la racine de C: demandent l'administrateur).", "Keine Schreibrechte für diesen Ordner. Wähle einen eigenen Ordner, z. B. C:\\Spiele (Programme und das Stammverzeichnis von C: brauchen Administratorrechte).", "Sin permiso para escribir en esa carpeta. Elige una carpeta tuya, por ejemplo C:\\Juegos (Archivos de programa y la raíz de C: piden administrador).", "Nessun permesso di scrittura in quella cartella. Scegli una tua cartella, per esempio C:\\Giochi (Programmi e la radice di C: richiedono l'amministratore).", "そのフォルダーに書き込む権限がありません。自分のフォルダー（例 C:\\Games）を選んでください（Program FilesやC:の直下は管理者が必要です）。", "그 폴더에 쓸 권한이 없습니다. 내 폴더를 고르세요. 예: C:\\Games (Program Files와 C: 루트는 관리자 권한이 필요합니다)." } },
        { "O caminho é longo demais para o Windows. Escolha uma pasta mais curta, por exemplo C:\\Jogos.",
            new[] { "The path is too long for Windows. Choose a shorter folder, for example C:\\Games.", "Le chemin est trop long pour Windows. Choisissez un dossier plus court, par exemple C:\\Jeux.", "Der Pfad ist für Windows zu lang. Wähle einen kürzeren Ordner, z. B. C:\\Spiele.", "La ruta es demasiado larga para Windows. Elige una carpeta más corta, por ejemplo C:\\Juegos.", "Il percorso è troppo lungo per Windows. Scegli una cartella più corta, per esempio C:\\Giochi.", "パスがWindowsには長すぎます。短いフォルダー（例 C:\\Games）を選んでください。", "경로가 Windows에서 쓰기에 너무 깁니다. 더 짧은 폴더를 고르세요. 예: C:\\Games." } },
        { "Sem conexão para baixar os dados do jogo ({0}). Confira a internet, o firewall ou o antivírus e tente de novo: o download continua de onde parou.",
            new[] { "No connection to download the game data ({0}). Check the internet, the firewall or the antivirus and try again: the download resumes where it stopped.", "Pas de connexion pour télécharger les données du jeu ({0}). Vérifiez Internet, le pare-feu ou l'antivirus et réessayez : le téléchargement reprend où il s'est arrêté.", "Keine Verbindung zum Herunterladen der Spieldaten ({0}). Prüfe Internet, Firewall oder Virenscanner und versuche es erneut: Der Download setzt dort fort, wo er stoppte.", "Sin conexión para descargar los datos del juego ({0}). Revisa internet, el firewall o el antivirus e inténtalo de nuevo: la descarga sigue donde se quedó.", "Nessuna connessione per scaricare i dati del gioco ({0}). Controlla internet, il firewall o l'antivirus e riprova: il download riprende da dove si è fermato.", "ゲームデータをダウンロードする接続がありません（{0}）。インターネット、ファイアウォール、ウイルス対策ソフトを確認してやり直してください。ダウンロードは止まった所から続きます。", "게임 데이터를 받을 연결이 없습니다({0}). 인터넷, 방화벽, 백신을 확인하고 다시 시도하세요. 다운로드는 멈춘 곳부터 이어집니다." } },
        { "Um arquivo não foi encontrado (pendrive ou HD removido, ou o arquivo foi movido). Confira e tente de novo.",
            new[] { "A file was not found (USB drive or disk removed, or the file was moved). Check and try again.", "Un fichier est introuvable (clé USB ou disque retiré, ou fichier déplacé). Vérifiez et réessayez.", "Eine Datei wurde nicht gefunden (USB-Stick oder Laufwerk entfernt, oder Datei verschoben). Prüfe es und versuche es erneut.", "No se encontró un archivo (pendrive o disco quitado, o el archivo se movió). Revisa e inténtalo de nuevo.", "Un file non è stato trovato (chiavetta o disco rimosso, o file spostato). Controlla e riprova.", "ファイルが見つかりません（USBメモリやディスクが外されたか、ファイルが移動されました）。確認してやり直してください。", "파일을 찾을 수 없습니다(USB나 디스크가 빠졌거나 파일이 옮겨졌습니다). 확인하고 다시 시도하세요." } },
        { "Um arquivo está em uso por outro programa (o Dolphin com o disco aberto?). Feche-o e tente de novo.",
            new[] { "A file is in use by another program (Dolphin with the disc open?). Close it and try again.", "Un fichier est utilisé par un autre programme (Dolphin avec le disque ouvert ?). Fermez-le et réessayez.", "Eine Datei wird von einem anderen Programm benutzt (Dolphin mit geöffneter Disc?). Schließe es und versuche es erneut.", "Un archivo está en uso por otro programa (¿Dolphin con el disco abierto?). Ciérralo e inténtalo de nuevo.", "Un file è usato da un altro programma (Dolphin con il disco aperto?). Chiudilo e riprova.", "ファイルが別のプログラムで使用中です（Dolphinでディスクを開いていませんか？）。閉じてやり直してください。", "다른 프로그램이 파일을 쓰고 있습니다(Dolphin에서 디스크를 열어 두었나요?). 닫고 다시 시도하세요." } },
        { "Erro de leitura no disco onde está o arquivo (setor danificado ou pendrive/HD com defeito). Copie a ISO para outro disco e tente de novo.",
            new[] { "Read error on the drive holding the file (bad sector or faulty USB drive/disk). Copy the ISO to another drive and try again.", "Erreur de lecture sur le disque qui contient le fichier (secteur défectueux ou clé/disque en panne). Copiez l'ISO sur un autre disque et réessayez.", "Lesefehler auf dem Laufwerk mit der Datei (defekter Sektor oder defekter Stick/Datenträger). Kopiere die ISO auf ein anderes Laufwerk und versuche es erneut.", "Error de lectura en el disco donde está el archivo (sector dañado o pendrive/disco defectuoso). Copia la ISO a otro disco e inténtalo de nuevo.", "Errore di lettura sul disco che contiene il file (settore danneggiato o chiavetta/disco difettoso). Copia la ISO su un altro disco e riprova.", "ファイルがあるドライブで読み込みエラーです（不良セクターか、USBメモリ/ディスクの故障）。ISOを別のドライブにコピーしてやり直してください。", "파일이 있는 드라이브에서 읽기 오류가 났습니다(배드 섹터나 USB/디스크 고장). ISO를 다른 드라이브로 복사하고 다시 시도하세요." } },
        { "O disco de destino encheu durante a instalação. Libere espaço e tente de novo.",
            new[] { "The destination drive filled up during installation. Free some space and try again.", "Le disque de destination s'est rempli pendant l'installation. Libérez de l'espace et réessayez.", "Das Ziellaufwerk wurde während der Installation voll. Gib Platz frei und versuche es erneut.", "El disco de destino se llenó durante la instalación. Libera espacio e inténtalo de nuevo.", "Il disco di destinazione si è riempito durante l'installazione. Libera spazio e riprova.", "インストール中にインストール先のドライブがいっぱいになりました。空きを作ってやり直してください。", "설치 중에 대상 드라이브가 가득 찼습니다. 공간을 비우고 다시 시도하세요." } },
        { "A unidade não está pronta (pendrive ou HD externo desconectado?).",
            new[] { "The drive is not ready (USB drive or external disk disconnected?).", "Le lecteur n'est pas prêt (clé USB ou disque externe déconnecté ?).", "Das Laufwerk ist nicht bereit (USB-Stick oder externe Festplatte getrennt?).", "La unidad no está lista (¿pendrive o disco externo desconectado?).", "L'unità non è pronta (chiavetta o disco esterno scollegato?).", "ドライブの準備ができていません（USBメモリや外付けディスクが外れていませんか？）。", "드라이브가 준비되지 않았습니다(USB나 외장 디스크가 빠졌나요?)." } },
        { "A ISO está na nuvem (OneDrive) e não foi baixada. Clique nela com o botão direito › Sempre manter neste dispositivo, ou copie-a para uma pasta local.",
            new[] { "The ISO is in the cloud (OneDrive) and was not downloaded. Right-click it › Always keep on this device, or copy it to a local folder.", "L'ISO est dans le cloud (OneDrive) et n'a pas été téléchargée. Clic droit dessus › Toujours conserver sur cet appareil, ou copiez-la dans un dossier local.", "Die ISO liegt in der Cloud (OneDrive) und wurde nicht heruntergeladen. Rechtsklick › Immer auf diesem Gerät beibehalten, oder kopiere sie in einen lokalen Ordner.", "La ISO está en la nube (OneDrive) y no se descargó. Clic derecho › Mantener siempre en este dispositivo, o cópiala a una carpeta local.", "La ISO è nel cloud (OneDrive) e non è stata scaricata. Clic destro › Mantieni sempre su questo dispositivo, o copiala in una cartella locale.", "ISOがクラウド（OneDrive）にあり、ダウンロードされていません。右クリック › 常にこのデバイス上に保持する、またはローカルのフォルダーにコピーしてください。", "ISO가 클라우드(OneDrive)에 있고 내려받지 않았습니다. 우클릭 › 항상 이 장치에 유지, 또는 로컬 폴더로 복사하세요." } },
        { "O arquivo {0} do seu disco não é o esperado",
            new[] { "The file {0} on your disc is not the expected one", "Le fichier {0} de votre disque n'est pas celui attendu", "Die Datei {0} auf deiner Disc ist nicht die erwartete", "El archivo {0} de tu disco no es el esperado", "Il file {0} del tuo disco non è quello atteso", "ディスクのファイル{0}が想定と違います", "디스크의 파일 {0}이(가) 예상과 다릅니다" } },
        { "Download corrompido: ",         new[] { "Download damaged (try again): ", "Téléchargement endommagé (réessayez) : ", "Download beschädigt (erneut versuchen): ", "Descarga dañada (inténtalo de nuevo): ", "Download danneggiato (riprova): ", "ダウンロードが壊れています（やり直してください）：", "다운로드가 손상되었습니다(다시 시도하세요): " } },
        { "Pacote local corrompido: ",     new[] { "Local package damaged: ", "Paquet local endommagé : ", "Lokales Paket beschädigt: ", "Paquete local dañado: ", "Pacchetto locale danneggiato: ", "ローカルのパッケージが壊れています：", "로컬 패키지가 손상되었습니다: " } },
        { "Falha ao descompactar ",        new[] { "Failed to unpack ", "Échec de la décompression de ", "Entpacken fehlgeschlagen: ", "Error al descomprimir ", "Estrazione non riuscita: ", "展開に失敗しました：", "압축 해제 실패: " } },
        { "Montagem conferida falhou: ",   new[] { "Checked build failed: ", "Échec de l'assemblage vérifié : ", "Geprüfter Aufbau fehlgeschlagen: ", "Falló el montaje verificado: ", "Assemblaggio verificato non riuscito: ", "検証付きの組み立てに失敗しました：", "확인된 조립에 실패했습니다: " } },
        { "Manifesto de dados inválido",   new[] { "Invalid data manifest", "Manifeste de données invalide", "Ungültiges Datenmanifest", "Manifiesto de datos no válido", "Manifesto dei dati non valido", "データの目録が不正です", "데이터 목록이 올바르지 않습니다" } },
        { "atualização recusada: arquivo sem endereço do GitHub ou sem SHA-256 ({0})",
            new[] { "update refused: file without a GitHub address or SHA-256 ({0})", "mise à jour refusée : fichier sans adresse GitHub ou sans SHA-256 ({0})", "Update abgelehnt: Datei ohne GitHub-Adresse oder SHA-256 ({0})", "actualización rechazada: archivo sin dirección de GitHub o sin SHA-256 ({0})", "aggiornamento rifiutato: file senza indirizzo GitHub o senza SHA-256 ({0})", "更新を拒否：GitHubのアドレスかSHA-256がないファイル（{0}）", "업데이트 거부: GitHub 주소나 SHA-256이 없는 파일({0})" } },
        { "atualização desfeita: {0} chegou diferente do esperado (tamanho ou SHA-256)",
            new[] { "update undone: {0} arrived different from expected (size or SHA-256)", "mise à jour annulée : {0} est arrivé différent de l'attendu (taille ou SHA-256)", "Update rückgängig: {0} kam anders als erwartet an (Größe oder SHA-256)", "actualización deshecha: {0} llegó distinto de lo esperado (tamaño o SHA-256)", "aggiornamento annullato: {0} è arrivato diverso dal previsto (dimensione o SHA-256)", "更新を取り消し：{0}が想定と違う状態で届きました（サイズかSHA-256）", "업데이트 취소: {0}이(가) 예상과 다르게 도착했습니다(크기 또는 SHA-256)" } },
        { "atualização desfeita, nada mudou: ", new[] { "update undone, nothing changed: ", "mise à jour annulée, rien n'a changé : ", "Update rückgängig, nichts geändert: ", "actualización deshecha, nada cambió: ", "aggiornamento annullato, nulla è cambiato: ", "更新を取り消し、何も変わっていません：", "업데이트 취소, 바뀐 것 없음: " } },
        { "Faltando: ",                     new[] { "Missing: ", "Manquant : ", "Fehlt: ", "Falta: ", "Mancante: ", "見つかりません：", "없음: " } },
        { "Instalação inválida",           new[] { "Invalid installation", "Installation invalide", "Ungültige Installation", "Instalación no válida", "Installazione non valida", "インストールが不正です", "설치가 올바르지 않습니다" } },
        { "atualização não aplicada: ",    new[] { "update not applied: ", "mise à jour non appliquée : ", "Update nicht angewendet: ", "actualización no aplicada: ", "aggiornamento non applicato: ", "更新は適用されませんでした：", "업데이트가 적용되지 않음: " } },
    };

    /// <summary>
    /// Cache behind the Prefixes property. It stays null until S first reaches the compound-phrase
    /// loop, meaning a non-Portuguese Code and a phrase that is not a key. From then on it holds
    /// the sorted list for the rest of the process. Nothing in this class adds keys to T after its
    /// initializer, so one computation is enough. A key added to T at run time would not appear in
    /// this array until the cache was cleared.
    /// </summary>
    static string[] prefixes;
    /// <summary>
    /// Chaves que terminam em espaco, da mais longa a mais curta, para que a mais
    /// especifica ganhe quando varias servem de inicio para a mesma frase.
    /// </summary>
    static string[] Prefixes
    {
        // The filter and sort run only while the cache is null, so the scan over every key of T
        // happens once, on the first compound lookup. Every later read returns the same array
        // instance. S only enumerates that array and never changes it, so sharing one instance
        // across calls keeps the order fixed.
        get
        {
            // The ?? with an embedded assignment stores the built array in prefixes and returns it
            // in a single expression. Only keys that end in a space qualify as fixed starts, for
            // example "Faltando: " or "Instalando ". Sorting by length, longest first, makes S
            // test "Instalando a edição " (20 characters) before "Instalando " (11), so
            // "Instalando a edição Europa" splits after the longer start. The tie order between
            // keys of equal length does not matter: two different keys of the same length cannot
            // both start the same phrase.
            return prefixes ?? (prefixes = T.Keys
                .Where(k => k.EndsWith(": ") || k.EndsWith(" "))
                .OrderByDescending(k => k.Length)
                .ToArray());
        }
    }

    /// <summary>Traduz uma frase em PT-BR para o idioma em uso; sem traducao, devolve a propria frase.</summary>
    public static string S(string pt)
    {
        // Portuguese is the key language, so with Code "pt-br", which is also Code's starting
        // value, the phrase comes back untouched without a lookup. A null phrase is returned here
        // before TryGetValue, which throws on a null key. Code is read on every call, so setting
        // it changes the result of the next S, Phase or F call. Strings already produced and shown
        // stay in the old language until they are requested again.
        if (pt == null || Code == "pt-br")
            return pt;
        // Each row of T holds seven translations starting at English, one fewer than Codes, hence
        // the minus one: Code "en" gives i = 0, and Code "ko" gives i = 6, the last entry. A Code
        // that is not listed, null included, gives IndexOf -1 and so i = -2. Like pt-br's -1, that
        // fails both i >= 0 tests below, so the phrase is returned unchanged rather than read from
        // a wrong column.
        int i = Array.IndexOf(Codes, Code) - 1; // a tabela comeca no ingles
        // Receives the row of translations from TryGetValue, and is left null when the phrase is
        // not a key.
        string[] vs;
        // Exact-match path. Keys compare ordinally, so case and accents must match exactly:
        // "JOGAR" and "Jogar" are separate entries, and "jogar" matches neither. The i < vs.Length
        // test keeps a short row from throwing, and an empty or null entry counts as untranslated.
        // Either way, the lookup then tries the prefix split and otherwise returns the Portuguese
        // text. Example: with Code "it", i is 4 and S("CAPA") returns "COPERTINA". A key written
        // twice in T's initializer makes its Add throw during static initialization, which breaks
        // every use of Lang.
        if (i >= 0 && T.TryGetValue(pt, out vs) && i < vs.Length && !string.IsNullOrEmpty(vs[i]))
            return vs[i];
        // Frase composta: traduz-se o inicio fixo e, a parte, o restante.
        if (i >= 0)
        {
            // Compound phrases: a fixed start that is a key ending in a space, followed by other
            // text. The Length > pre.Length test skips a phrase equal to the key itself, which the
            // exact path has already handled, and it guarantees a non-empty remainder. Both
            // recursive calls get strings shorter than pt, so the recursion always ends. The
            // remainder is looked up too. With Code "en", "Edição detectada: Europa" matches
            // "Edição detectada: " before "Edição ", giving "Edition found: " plus "Europe". Only
            // the first, longest matching start is used.
            foreach (string pre in Prefixes)
                if (pt.Length > pre.Length && pt.StartsWith(pre, StringComparison.Ordinal))
                    return S(pre) + S(pt.Substring(pre.Length));
        }
        // Reached when no key and no prefix fits, or when i is below zero. The Portuguese text is
        // then returned as given, so a missing translation shows in Portuguese rather than
        // failing. An empty string also ends here, because the prefix loop needs a phrase longer
        // than the key.
        return pt;
    }

    /// <summary>
    /// Inicios das frases de fase da instalacao e da atualizacao.
    /// </summary>
    static readonly string[] PhasePrefixes =
    {
        "Baixando o pacote ",
        "Lendo o pacote ",
        "Descompactando ",
        "Instalando a edição ",
        "Baixando ",
        "Instalando ",
        "Atualizado para ",
    };

    /// <summary>
    /// Como <see cref="S"/>, mas traduz o prefixo e deixa o nome do pacote/disco intacto.
    /// </summary>
    public static string Phase(string p)
    {
        // Progress lines carry a package or disc name after a fixed start, and this method returns
        // that name exactly as given, whereas S would also look the remainder up. Null and empty
        // input are returned as is, which also keeps StartsWith from being called on null.
        // Portuguese needs no work, so the input passes through unchanged.
        if (string.IsNullOrEmpty(p) || Code == "pt-br")
            return p;
        // PhasePrefixes is tried in its written order, not by length, so each longer start must be
        // listed before the shorter start it begins with. Moving "Baixando " above "Baixando o
        // pacote " would turn "Baixando o pacote X" with Code "en" into "Downloading o pacote X"
        // instead of "Downloading pack X". Each entry is also a key of T, so S(pre) finds it on
        // the exact path. With Code "fr", "Instalando a edição Europa" gives "Installation de
        // l'édition Europa", while S would give "... Europe".
        foreach (string pre in PhasePrefixes)
            if (p.StartsWith(pre, StringComparison.Ordinal))
                return S(pre) + p.Substring(pre.Length);
        // No phase start matched, so the whole line goes through S. A line such as "Instalação
        // concluída" or "Preparando o perfil" is a key of its own and is translated whole. Other
        // lines may still be split by S on its general prefix list.
        return S(p);
    }

    /// <summary>string.Format sobre a frase traduzida.</summary>
    public static string F(string pt, params object[] a)
    {
        // Translates first and formats second, so the placeholders come from the translated text,
        // and a translation may place them differently. With Code "ja", F("ATUALIZAR PARA {0}",
        // "X") gives "X にアップデート". Numbers are formatted with the current thread culture, not with
        // Code, so "{0:0.0}" prints 2.5 as "2,5" under a culture that uses a decimal comma. The
        // phrase must not be null, because string.Format rejects a null format. Each placeholder
        // index also needs a matching argument, or a FormatException is thrown.
        return string.Format(S(pt), a);
    }

    /// <summary>
    /// O idioma a usar: a variavel MGSTT_UI_LANG, depois o ui_language do perfil.
    /// null: nenhum idioma escolhido ainda (ou MGSTT_ASK_LANG=1 pede a escolha).
    /// </summary>
    public static string Saved(string profileDir)
    {
        // The environment variable wins over both the ask flag and the profile file. A launch with
        // MGSTT_UI_LANG=fr uses French even when launcher.ini says "de". An unset variable reads
        // as null.
        string env = Environment.GetEnvironmentVariable("MGSTT_UI_LANG");
        // Only an exact listed code counts. "FR", "fr " with a trailing space, or null is not
        // found in Codes, and the method moves on to the next source instead of failing or
        // returning the bad value.
        if (Array.IndexOf(Codes, env) >= 0)
            return env;
        // MGSTT_ASK_LANG must be exactly "1"; any other value, such as "true", is ignored. The
        // flag is checked only after the variable above, so it cannot override an explicit
        // MGSTT_UI_LANG. Without a profile folder there is no file to read, so the method returns
        // null here before building a path.
        if (Environment.GetEnvironmentVariable("MGSTT_ASK_LANG") == "1" || profileDir == null)
            return null;
        // A missing folder or file, a locked file, or any other read error lands in the empty
        // catch, and the method then returns null, the same result as when no language was ever
        // chosen.
        try
        {
            // The whole file is read at once. File.ReadAllLines detects a UTF-8 byte order mark if
            // there is one and otherwise reads UTF-8, which matches what SetIni writes. Lines are
            // split on CR, LF or CRLF, so files edited by hand with other line endings are still
            // read line by line.
            string[] lines = File.ReadAllLines(Path.Combine(profileDir, "launcher.ini"));
            // Lines are scanned top to bottom, and the first line with a valid value wins. A
            // ui_language line holding an unknown value is skipped, and later lines are still
            // checked. The key must start the line exactly and in lower case, so " ui_language=en"
            // with a leading space, or "UI_LANGUAGE=en", is not read.
            foreach (string ln in lines)
                if (ln.StartsWith("ui_language=", StringComparison.Ordinal))
                {
                    // 12 is the length of "ui_language=", so the substring is everything after the
                    // equals sign. Trim removes surrounding whitespace: "ui_language= ja " yields
                    // "ja". A line that is only "ui_language=" yields an empty string, which fails
                    // the next check.
                    string v = ln.Substring(12).Trim();
                    // Same rule as for the environment variable: the trimmed value must equal one
                    // of Codes exactly, so a stored "pt-BR" or "english" is skipped and the scan
                    // goes on.
                    if (Array.IndexOf(Codes, v) >= 0)
                        return v;
                }
        }
        catch { /* sem perfil ainda */ }
        // Reached when no line holds a listed code, or after a read error was caught. The caller
        // then treats the language as not yet chosen.
        return null;
    }

    /// <summary>Grava uma chave=valor no launcher.ini, trocando a linha se ela ja existe.</summary>
    public static void SetIni(string profileDir, string key, string value)
    {
        // Without a profile folder nothing is written, and the caller gets no sign of it. The same
        // holds for every failure caught below, because the method returns void and swallows
        // exceptions. A caller that needs to know whether the value was stored has to read the
        // file back, for example through Saved.
        if (profileDir == null)
            return;
        // Reading, building the new content and creating the folder all happen before the single
        // write at the end. An exception in any of those earlier steps therefore leaves the
        // existing file as it was.
        try
        {
            // Same file name that Saved reads, so a value stored here under key "ui_language" is
            // what Saved returns on the next start, but only if it is one of Codes. SetIni writes
            // the value as given, while Saved trims it and checks it.
            string file = Path.Combine(profileDir, "launcher.ini");
            // Holds the lines to keep, in their original order. The new key=value line is appended
            // after them, so an updated key moves to the end of the file instead of staying in
            // place.
            List<string> kept = new List<string>();
            // A missing file just means there is nothing to keep. Empty lines are dropped, and so
            // is every line that begins with key followed by "=", so repeated copies of the key
            // collapse into the one new line. Putting "=" in the test protects other keys with the
            // same start: with key "ui_language", a line "ui_language_x=1" stays. Any other line,
            // whatever its form, is kept unchanged.
            if (File.Exists(file))
                foreach (string ln in File.ReadAllLines(file))
                    if (ln.Length > 0 && !ln.StartsWith(key + "=", StringComparison.Ordinal))
                        kept.Add(ln);
            // The value is written as given, with no trimming or escaping. Example: SetIni(dir,
            // "ui_language", "de") on a file holding "a=1", an empty line and "ui_language=fr"
            // leaves "a=1" followed by "ui_language=de".
            kept.Add(key + "=" + value);
            // Creates the profile folder if it does not exist yet, so the first save works on a
            // fresh profile; if the folder already exists, this does nothing. In the fresh case
            // File.Exists was false, so kept holds only the new line.
            Directory.CreateDirectory(profileDir);
            // Lines are joined with CRLF, a CRLF follows the last one, and the text is encoded as
            // UTF-8 without a byte order mark. WriteAllText replaces the whole file. Example: kept
            // = ["a=1", "ui_language=de"] writes "a=1\r\nui_language=de\r\n".
            File.WriteAllText(file, string.Join("\r\n", kept) + "\r\n", new UTF8Encoding(false));
        }
        catch { /* perfil sem gravacao: nada e salvo */ }
    }
}
