/* Stand-in for the native inference engine that HAPI wraps (the library mirivo-95-netstandard20-x64).
 * The real engine cannot be had; this plain C replacement answers the entry points HAPI calls by
 * computing on what it is given. Networks are small, so every inference is exact, by enumeration over
 * all configurations of the discrete nodes: the "junction tree" is one clique holding them all.
 * This header holds the shared object model and the helpers the stand-in's files share. */
#ifndef ENGINE_H
#define ENGINE_H

#include <stddef.h>
#include <stdio.h>

/* Values mirror hcs_HType in src/hcs_CApi/hcs_CApi.cs. */
enum { H_ERR_NONE = 0, H_ERR_USAGE = 1, H_ERR_IO = 2, H_ERR_NO_MEMORY = 3, H_ERR_TWICE = 5,
       H_ERR_INVALID_NAME = 6, H_ERR_CYCLIC = 7, H_ERR_BAD_KB_PASSWORD = 13, H_ERR_BAD_KB_FORMAT = 16,
       H_ERR_NOT_COMPILED = 17, H_ERR_INVALID_EVIDENCE = 30, H_ERR_PARSE = 33, H_ERR_ERROR = 48 };
enum { H_ERR_TABLE_TOO_LARGE = 29 };
enum { H_EQ_NONE = 10, H_EQ_SUM = 11, H_EQ_MAX = 12 };
enum { H_MODE_NORMAL = 20, H_MODE_FAST = 21 };
enum { H_CAT_ERROR = -1, H_CAT_FUNCTION = 5, H_CAT_INSTANCE = 6, H_CAT_CHANCE = 7, H_CAT_DECISION = 8,
       H_CAT_UTILITY = 9 };
enum { H_KIND_ERROR = -2, H_KIND_OTHER = -1, H_KIND_DISCRETE = 0, H_KIND_CONTINUOUS = 1 };
enum { H_SUB_LABEL = 30, H_SUB_BOOLEAN = 31, H_SUB_NUMBER = 32, H_SUB_INTERVAL = 33, H_SUB_ERROR = 34 };
enum { H_TM_CLIQUE_SIZE = 15, H_TM_CLIQUE_WEIGHT = 16, H_TM_FILL_IN_SIZE = 17, H_TM_FILL_IN_WEIGHT = 18,
       H_TM_TOTAL_WEIGHT = 19, H_TM_BEST_GREEDY = 20 };

typedef void (*h_delete_cb)(int index);
typedef void (*h_error_handler_t)(size_t line, const char *message, void *data);
typedef void (*h_get_class_t)(const char *name, void *cc, void *data);

/* A back pointer: registry index of the managed wrapper (-1 when unset) and its release callback. */
typedef struct { int index; h_delete_cb cb; } h_bp;

typedef struct h_node h_node;
typedef struct h_domain h_domain;
typedef struct h_table h_table;
typedef struct h_cc h_cc;

/* A table over nodes[0..n) (discrete first, then continuous ones in cont), row-major, last discrete
 * node fastest. For a CG table mean[r*ncont+j] and cov[(r*ncont+j)*ncont+k] hold the moments of the
 * continuous nodes in discrete row r. */
struct h_table {
  h_bp bp;
  h_domain *dom;       /* the network whose nodes it spans */
  h_node *owner;       /* node owning it (its table, experience or fading table), NULL for marginals */
  int n; h_node **nodes;        /* discrete dimensions */
  int ncont; h_node **cont;     /* continuous nodes */
  size_t size; double *data;
  double *mean, *cov;
  void **list;                  /* null-terminated copy of the node list handed out */
  size_t nmix;                  /* marginal over one continuous node: (weight, mean, variance) of its
                                 * nmix mixture components per row, kept in cov after the variances */
};

struct h_node {
  h_bp bp;
  h_domain *dom;
  char *name, *label;
  int category, kind, subtype;
  int x, y;                     /* position */
  int nstates; char **states; double *values;  /* labels and numeric values of the states */
  int npar; h_node **parents;
  h_table *table;               /* spans (parents..., node); utilities: (parents...) */
  h_table *experience, *fading; /* span the parents */
  double *finding;              /* entered findings per state, 1 when none */
  double *prop_finding;         /* findings as at the last propagation */
  double *belief;               /* posterior per state after propagation */
  double eu;                    /* utility node: expected utility after propagation */
  double *state_eu;             /* discrete: expected utility per state after propagation */
  long sampled; double sampled_utility;
  int *case_state; size_t ncase_alloc;  /* per case: state or -1 */
  double *predicted; size_t npredicted;  /* DBN predictions: [time * nstates + state] */
  /* classes */
  h_domain *instance_of;        /* instance node: its class */
  int nbind; char **bind_input; char **bind_node;  /* instance bindings: input of class = outer node */
  char *temporal_master_name; h_node *temporal_master;  /* a temporal clone names its master */
  int is_input, is_output;
  h_node *class_node;           /* node of a class this domain node was unfolded from */
  int slice;                    /* DBN slice of the node, 0 outside time-sliced domains */
  int disc_index;               /* position among dom->disc, -1 when not in the joint (node_in_joint) */
};

struct h_domain {
  h_bp bp;
  int is_class; char *name;     /* a class is a network too */
  h_cc *cc;                     /* class collection of a class */
  int nnodes; h_node **nodes;   /* in creation order */
  h_table **tables; int ntables;  /* marginal tables handed out, freed with the domain */
  void **list;                  /* scratch for node lists handed out (engine owned) */
  /* compiled state */
  int triangulated, compiled, compressed;
  int tm;                       /* triangulation method used */
  h_node **order; int norder;   /* elimination order */
  h_node **initial_order; int ninitial;
  int ndisc; h_node **disc;     /* discrete chance, decision and function nodes, joint order */
  size_t jsize; double *joint;  /* product of the discrete tables over disc */
  double *post;                 /* joint times findings, as at the last propagation */
  double pe;                    /* P(e) of the last propagation */
  int equilibrium, mode, propagated, tables_changed;
  double approx_constant;
  size_t max_sep_size, max_sep_count, concurrency, grain, em_concurrency;
  h_bp jt_bp;                   /* the one junction tree */
  /* cases and learning */
  size_t ncases; double *case_count;
  double ll_tolerance; size_t max_em; double loglik, aic, bic;
  double significance; double nb_rate; size_t nb_limit;
  /* random numbers */
  unsigned long long rng;
  /* MAP configurations */
  size_t nmap; int map_n; size_t *map_cfg; double *map_prob;
  /* sensitivity */
  int nsens_out; h_node **sens_out; size_t *sens_state; h_node ***sens_sets;
  /* explanations */
  size_t nexpl; h_node ***expl; double *expl_score; int expl_valid;
  /* classes and time-sliced domains */
  size_t nslices; long window_offset;
  h_node **ijt; int nijt; int bk;
  size_t *jstride;              /* joint stride of disc[i] (core.c) */
  size_t slot;                  /* class: its slot in classes.c's registry; domain: its class's (0: none) */
};

struct h_cc {
  h_bp bp;
  int nclasses; h_domain **classes;
};

/* ---- errors (core.c) ---- */
extern __thread int h_errcode;
#define H_BEGIN (h_errcode = H_ERR_NONE)
int h_fail(int code);                 /* sets the error, returns code (usable as a status) */
void *h_fail_null(int code);
double h_fail_d(int code);            /* returns -1 */

/* ---- memory and strings (core.c) ---- */
void *h_alloc(size_t n);              /* zeroed, aborts on exhaustion */
char *h_strdup(const char *s);
void bp_init(h_bp *bp);
void bp_release(h_bp *bp);            /* calls the callback once, then unsets */

/* ---- networks and nodes (core.c) ---- */
h_domain *dom_new(int is_class);
void dom_free(h_domain *d);           /* frees nodes, tables, marginals; calls every callback */
h_node *node_new(h_domain *d, int category, int kind, int subtype);  /* 2 states for discrete */
void node_free(h_node *n);            /* removes from its domain */
h_node *dom_find(h_domain *d, const char *name);
int node_set_states(h_node *n, int nstates);  /* resizes labels, values, findings, tables */
int node_add_parent(h_node *n, h_node *p);    /* resizes the table, keeps it uniform */
int node_is_discrete(h_node *n);      /* kind discrete */
int node_in_joint(h_node *n);         /* discrete chance, decision or function */
void node_rebuild_table(h_node *n);   /* table over (parents..., node), uniform data */
void **list_out(h_domain *d, h_node **nodes, int n);  /* null-terminated, engine owned */
int list_in(void **list, h_node ***out);  /* counts a null-terminated list, returns length */

/* ---- tables (core.c) ---- */
h_table *tbl_new(h_domain *d, int n, h_node **nodes, int ncont, h_node **cont);
void tbl_free(h_table *t);            /* calls its callback */
size_t tbl_index(h_table *t, const size_t *cfg);
void tbl_config(h_table *t, size_t index, size_t *cfg);

/* ---- inference (core.c) ---- */
int dom_need_compiled(h_domain *d);   /* 0 if compiled, else sets usage error and returns it */
int dom_build_joint(h_domain *d);     /* joint from the tables (after any table change) */
int dom_run(h_domain *d, int equilibrium, int mode);  /* findings times joint, beliefs, P(e) */
int cfg_state(h_domain *d, size_t cfg, int di);       /* state of disc[di] in joint config cfg */
size_t node_row(h_node *n, size_t cfg);  /* index into n->table (or parent row for utilities) for cfg */
size_t node_parent_row(h_node *n, size_t cfg);  /* row over the parents only */
double node_table_entry(h_node *n, size_t cfg); /* n's table entry for joint config cfg */
void dom_post_marginal(h_domain *d, int n, h_node **nodes, double *out);  /* from d->post */
void dom_invalidate(h_domain *d);     /* tables changed: rebuild joint, mark unpropagated */
void node_cg_moments(h_node *c, size_t cfg, double *mean, double *var);  /* continuous c in cfg */
int dom_dsep(h_domain *d, int nsrc, h_node **src, int nhard, h_node **hard, int nsoft, h_node **soft,
             int *connected);          /* connected[i] for d->nodes[i] */
double rng_uniform(h_domain *d);
double rng_normal(h_domain *d);
void dom_uncompile(h_domain *d);      /* drops joint, order and the junction tree (its callback) */

/* ---- NET text (net.c) ---- */
h_domain *net_parse_domain_text(const char *text, h_error_handler_t eh, void *data);
char *net_write(h_domain *d);         /* NET text of a domain (or class), heap string */
char *read_file_or_null(const char *name);  /* file contents, or NULL when not a readable file */
/* Classes of a NET text (or file) into cc; unknown instance classes via get_class(name, cc index, gc_data).
 * Returns 0, or H_ERR_PARSE (error set, handler told the line; classes made by this call removed). */
int net_parse_classes_into(const char *text, h_cc *cc, h_get_class_t get_class, void *gc_data,
                           h_error_handler_t eh, void *data);

/* ---- decisions (decide.c) ---- */
void dom_compute_utilities(h_domain *d);  /* after dom_run: utilities of nodes and states */

/* ---- learning (learn.c) ---- */
void node_cases_resize(h_node *n, size_t ncases);
/* A data set: nrows x ncols strings (rows[r][c], NULL = missing) with column names. */
typedef struct h_ds { h_bp bp; size_t nrows, ncols; char **names; char ***rows; } h_ds;

/* ---- tables, compile options, knowledge bases (tables.c) ---- */
enum { H_ERR_BAD_KB_TYPE = 15 };
/* The one junction tree handle is &d->jt_bp (handed out by h_domain_get_first_junction_tree);
 * whoever uncompiles or frees d calls bp_release(&d->jt_bp). */
#define JT_DOMAIN(jt) ((h_domain *)((char *)(jt) - offsetof(h_domain, jt_bp)))
/* KB file: header line (kind 'D' domain or 'C' class collection, FNV-1a hash of the password or of ""
 * when none, compiled flag) then the NET text. kb_read returns the heap NET text, or NULL with the
 * error set (io, bad_kb_format, bad_kb_type, bad_kb_password). */
int kb_write(const char *file, const char *password, char kind, int compiled, const char *text);
char *kb_read(const char *file, const char *password, char kind, int *compiled);

#endif
